/*
 * Observable entry for one calibration step, serialized to XML by StepConfig along with its
 * siblings. Each setter stores the value and raises PropertyChanged only when the new value
 * differs, so assigning the same value stays silent. Defaults apply to a fresh item and to any
 * element missing from the XML: Name step1, IsDo true, CameraName Low, empty ShowName and
 * CaliClass, and IsStart and IsDone false.
 */
using  Stylet;

namespace Zallavo.SemiFramework.DefaultConfig.Config
{
    public class StepItem : PropertyChangedBase
    {
        #region 属性定义
        private string _name = "step1";
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private bool _isStart = false;
        public bool IsStart
        {
            get { return _isStart; }
            set
            {
                if (_isStart != value)
                {
                    _isStart = value;
                    OnPropertyChanged("IsStart");
                }
            }
        }

        private bool _isDone = false;
        public bool IsDone
        {
            get { return _isDone; }
            set
            {
                if (_isDone != value)
                {
                    _isDone = value;
                    OnPropertyChanged("IsDone");
                }
            }
        }

        /// <summary>
        /// Steps with IsDo true are the ones StepConfigManager.InitialConfig numbers in its
        /// ShowName pass; a new item starts enabled.
        /// </summary>
        private bool _isDo = true;
        public bool IsDo
        {
            get { return _isDo; }
            set
            {
                if (_isDo != value)
                {
                    _isDo = value;
                    OnPropertyChanged("IsDo");
                }
            }
        }

        private string _cameraName = "Low";
        public string CameraName
        {
            get { return _cameraName; }
            set
            {
                if (_cameraName != value)
                {
                    _cameraName = value;
                    OnPropertyChanged("CameraName");
                }
            }
        }

        /// <summary>
        /// Display text such as 1.Name. InitialConfig recomputes it for enabled steps, so a value
        /// edited here is overwritten at the next initialisation if the step is enabled.
        /// </summary>
        private string _showName = "";
        public string ShowName
        {
            get { return _showName; }
            set
            {
                if (_showName != value)
                {
                    _showName = value;
                    OnPropertyChanged("ShowName");
                }
            }
        }

        private string _caliClass = "";
        public string CaliClass
        {
            get { return _caliClass; }
            set
            {
                if (_caliClass != value)
                {
                    _caliClass = value;
                    OnPropertyChanged("CaliClass");
                }
            }
        }
        #endregion
    }
}
