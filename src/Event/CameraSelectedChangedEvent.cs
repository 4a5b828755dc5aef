/*
 * Message object carrying the camera id that was selected before a change and the one selected
 * after it.
 */
namespace Zallavo.SemiFramework.DefaultConfig.Event
{
    public class CameraSelectedChangedEvent
    {
        #region 变量定义

        private string _oldSelectedCameraId;
        public string OldSelectedCameraId
        {
            get { return _oldSelectedCameraId; }
            set { _oldSelectedCameraId = value; }
        }

        private string _newSelectedCameraId;
        public string NewSelectedCameraId
        {
            get { return _newSelectedCameraId; }
            set { _newSelectedCameraId = value; }
        }

        #endregion

        #region 构造函数
        /// <summary>
        /// Arguments go old first, then new; swapping them reverses the direction of the change the
        /// receiver sees.
        /// </summary>
        public CameraSelectedChangedEvent(string oldSelectedCameraId, string newSelectedCameraId)
        {
            _oldSelectedCameraId = oldSelectedCameraId;
            _newSelectedCameraId = newSelectedCameraId;
        }
        #endregion
    }
}
