/*
 * Message object carrying one flag, IsAutoFocus, set by the constructor and left writable
 * afterwards.
 */
namespace Zallavo.SemiFramework.DefaultConfig.Event
{
    public class WaferModeAutoFocusEvent
    {
        #region 变量定义
        private bool _isAutoFocus;
        public bool IsAutoFocus
        {
            get { return _isAutoFocus; }
            set { _isAutoFocus = value; }
        }
        #endregion

        #region 构造函数
        public WaferModeAutoFocusEvent(bool isAutoFocus)
        {
            _isAutoFocus = isAutoFocus;
        }
        #endregion
    }
}
