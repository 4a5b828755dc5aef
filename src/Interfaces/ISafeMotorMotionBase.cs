using MwFramework.Device.Motion;

namespace Zallavo.SemiFramework.DefaultConfig.Interfaces
{
    /// <summary>
    /// Contract for axis moves that go through a safety check before motion; block chooses whether
    /// the call waits for the move to finish.
    /// </summary>
    public interface ISafeMotorMotionBase
    {   /// <summary>
        /// 安全绝对移动
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="position"></param>
        /// <param name="block"></param>
        void SafeAbsoluteMove(IAxis axis, double position, bool block);
        /// <summary>
        /// 安全相对移动
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="position"></param>
        /// <param name="block"></param>
        void SafeRelativeMove(IAxis axis, double position, bool block);
    }
}
