/*
 * Declares a class with only an empty constructor; it holds no state and does no work.
 */
using MwFramework.Device.Motion;
using MwFramework.Controls.UIControl.ViewModel;

namespace Zallavo.SemiFramework.DefaultConfig
{
    /// <summary>
    /// 项目中设备加载封装方法
    /// </summary>
    public class InitialSemiFrameworkDevice
    {
        public InitialSemiFrameworkDevice()
        {

        }

    }
}
