/*
 * Observable X and Y position pair, built either from two values or empty with both at 0.
 */
using  Stylet;

namespace Zallavo.SemiFramework.DefaultConfig.Interfaces
{
    public class WaferEdgeInspectPos : PropertyChangedBase
    {
        #region 变量定义
        private double _waferEdgeInspectPosX;
        public double WaferEdgeInspectPosX
        {
            get { return _waferEdgeInspectPosX; }
            set
            {
                // Unlike most setters in this namespace, these raise PropertyChanged on every
                // assignment, even when the value is unchanged.
                _waferEdgeInspectPosX = value;
                OnPropertyChanged("WaferEdgeInspectPosX");
            }
        }

        private double _waferEdgeInspectPosY;
        public double WaferEdgeInspectPosY
        {
            get { return _waferEdgeInspectPosY; }
            set
            {
                _waferEdgeInspectPosY = value;
                OnPropertyChanged("WaferEdgeInspectPosY");
            }
        }
        #endregion

        #region 构造函数
        public WaferEdgeInspectPos(double waferEdgeInspectPosX, double waferEdgeInspectPosY)
        {
            // The constructor writes the fields directly, so no change notification is raised for
            // the initial values.
            _waferEdgeInspectPosX = waferEdgeInspectPosX;
            _waferEdgeInspectPosY = waferEdgeInspectPosY;
        }

        public WaferEdgeInspectPos()
        {
        }
        #endregion
    }
}
