/*
 * Observable holder of the exposure and gain ranges a camera supports, read once when the object
 * is built.
 */
using  Stylet;
using MwFramework.Device;

namespace Zallavo.SemiFramework.DefaultConfig.Extends
{
    public class CameraPorpertyExtend : PropertyChangedBase
    {
        #region 变量定义
        private double _minExposure;
        private double _maxExposure;
        private double _minGain;
        private double _maxGain;
        #endregion

        #region 属性定义
        public double MinExposure
        {
            get { return _minExposure; }
            set
            {
                // Setters raise PropertyChanged only when the value really changes; the other
                // three limits behave the same way.
                if(_minExposure != value)
                {
                    _minExposure = value;
                    OnPropertyChanged("MinExposure");
                }
            }
        }

        public double MaxExposure
        {
            get { return _maxExposure; }
            set
            {
                if (_maxExposure != value)
                {
                    _maxExposure = value;
                    OnPropertyChanged("MaxExposure");
                }
            }
        }

        public double MinGain
        {
            get { return _minGain; }
            set
            {
                if (_minGain != value)
                {
                    _minGain = value;
                    OnPropertyChanged("MinGain");
                }
            }
        }

        public double MaxGain
        {
            get { return _maxGain; }
            set
            {
                if (_maxGain != value)
                {
                    _maxGain = value;
                    OnPropertyChanged("MaxGain");
                }
            }
        }

        #endregion

        #region 构造函数
        public CameraPorpertyExtend(MwCamera camera)
        {
            // With a null camera, all four limits stay at 0.
            if(camera !=null)
            {
                // The camera fills the backing fields through ref, maximum first and then minimum.
                // This bypasses the setters, so no PropertyChanged fires for these initial values.
                camera.GetSupportExposureTime(ref _maxExposure, ref _minExposure);
                camera.GetSupportGain(ref _maxGain, ref _minGain);
            }
        }
        #endregion
    }
}
