/*
 * A static holder for the project's CameraAxisDevices. InitialDevice first picks index 0 when
 * nothing is selected, then pushes the selected list entry into SelectedHardwareDevice, and only
 * then publishes the instance in the static field. Readers of the field therefore always see a
 * selection that has already been applied.
 */
using System.Linq;
using MwFramework.Device.Motion;

namespace Zallavo.SemiFramework.DefaultConfig
{
    /// <summary>
    /// 全局数据
    /// </summary>
    public static class GlobalDevice
    {
        public static CameraAxisDevices CameraAxisDevices;

        /// <summary>
        /// 初始化硬件设备
        /// </summary>
        /// <param name="cameraAxisDevices"></param>
        public static void InitialDevice(CameraAxisDevices cameraAxisDevices)
        {
            // 设置相机缺省项
            if (cameraAxisDevices.SelectedIndex == -1 && null != cameraAxisDevices.HardwareDeviceList && cameraAxisDevices.HardwareDeviceList.Count > 0)
            {
                // Through the SelectedIndex setter, this already assigns HardwareDeviceList[0].
                // The block below then assigns the same device again, which takes the re-selection
                // path in the setter.
                cameraAxisDevices.SelectedIndex = 0;
            }

            // 设置当前使用的相机
            if (cameraAxisDevices.SelectedIndex != -1 && null != cameraAxisDevices.HardwareDeviceList && cameraAxisDevices.HardwareDeviceList.Count > 0)
            {
                if (cameraAxisDevices.SelectedIndex < cameraAxisDevices.HardwareDeviceList.Count)
                {
                    cameraAxisDevices.SelectedHardwareDevice = cameraAxisDevices.HardwareDeviceList[cameraAxisDevices.SelectedIndex];
                }
            }
            // A null argument throws NullReferenceException at the first check, before this field
            // is assigned.
            CameraAxisDevices = cameraAxisDevices;
        }
    }
}
