/*
 * Sets the framework up for a project in a fixed sequence: the step configuration, the device set
 * via GlobalDevice, the common motion configuration, the two motion implementations on
 * SafeMotorMotion, and finally the cutting data. Init only stores or loads what it is given, so
 * callers must pass fully built objects. Algorithm later reads the motion calibration camera name
 * from the step configuration loaded first.
 */
using Zallavo.SemiFramework.DefaultConfig.Motion;

namespace Zallavo.SemiFramework.DefaultConfig
{
    public static class ModuleInstance
    {
        /// <summary>
        /// 项目加载框架配置
        /// </summary>
        /// <param name="cameraAxisDevices"></param>
        /// <param name="motionInitial"></param>
        /// <param name="safeMotorMotion"></param>
        /// <param name="cuttingData"></param>
        public static void Init(CameraAxisDevices cameraAxisDevices, Interfaces.IMotionInitial motionInitial, Interfaces.ISafeMotorMotionBase safeMotorMotion,Data.CuttingDataBase cuttingData)
        {
            // 加载全局配置
            Config.StepConfigManager.Instance.InitialConfig();

            // 加载设备配置
            GlobalDevice.InitialDevice(cameraAxisDevices);

            // 加载运动模块中回原点、回安全位置等功能(机械运动)
            MotionCommonConfigManager.Instance.InitialConfig();

            // 加载运动模块的运动函数
            SafeMotorMotion.MotionInitial = motionInitial;
            // Both objects are stored in static members, so they are shared by every caller of
            // SafeMotorMotion until Init runs again.
            SafeMotorMotion.SafeMotorMotionBase = safeMotorMotion;

            // 加载切割数据
            Data.CuttingDataManager.CuttingData = cuttingData;
        }

        /// <summary>
        /// 项目释放资源
        /// </summary>
        public static void UnInit()
        {
        }
    }
}
