/*
 * Message object carrying one flag, IsStart, set by the constructor and still writable afterwards.
 */
namespace Zallavo.SemiFramework.DefaultConfig.Event
{
    public class ProcessStatusEvent
    {
        #region 变量定义
        private bool _isStart;
        public bool IsStart
        {
            get { return _isStart; }
            set { _isStart = value; }
        }
        #endregion

        #region 构造函数
        public ProcessStatusEvent(bool isStart)
        {
            _isStart = isStart;
        }
        #endregion
    }
}
