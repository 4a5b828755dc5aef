/*
 * Message object carrying a relative X, Y point and a radius, all three set together by the
 * constructor.
 */
namespace Zallavo.SemiFramework.DefaultConfig.Event
{
    public class WaferModeTriggerEvent
    {
        #region 变量定义
        private double _relativePointX;
        public double RelativePointX
        {
            get { return _relativePointX; }
            set { _relativePointX = value; }
        }

        private double _relativePointY;
        public double RelativePointY
        {
            get { return _relativePointY; }
            set { _relativePointY = value; }
        }
        private double _radius = 0;
        public double Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// The argument order is X, Y, radius. All three are plain doubles, so mixing them up is
        /// not caught at compile time.
        /// </summary>
        public WaferModeTriggerEvent(double relativePointX, double relativePointY, double radius)
        {
            _relativePointX = relativePointX;
            _relativePointY = relativePointY;
            _radius = radius;
        }
        #endregion
    }
}
