/*
 * Message object carrying an integer Index, set by the constructor and writable afterwards.
 */
using System;

namespace Zallavo.SemiFramework.DefaultConfig.Event
{
    public class MTBAProcessSelectedEvent
    {
        #region 变量定义
        private int _index;
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }
        #endregion

        #region 构造函数
        public MTBAProcessSelectedEvent(int index)
        {
            _index = index;
        }
        #endregion
    }
}
