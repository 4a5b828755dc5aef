/*
 * Static shared slot for the active cutting data, the selected camera id and a camera-change move
 * flag.
 */
using System.Windows;

namespace Zallavo.SemiFramework.DefaultConfig.Data
{
    public class CuttingDataManager
    {
        #region 变量定义
        public static CuttingDataBase CuttingData = null;
        public static string CurrentSelectedCameraId = "";
        public static bool CameraChangedMove = true;
        #endregion
    }
}
