/*
 * Holds the auto-focus parameters as a bindable object. Each property keeps its value in a private
 * field and, through Stylet's PropertyChangedBase, announces its own name only when a new value
 * differs from the stored one. Clone builds a separate instance with the same public property
 * values, so a caller can edit the copy while the original and its bindings stay unchanged.
 */
using Zallavo.SemiFramework.DefaultConfig.Config;
using Stylet;

namespace Zallavo.SemiFramework.DefaultConfig.AutoFocus
{
    public class AutoFocusConfig : PropertyChangedBase
    {
        /// <summary>
        /// These initializers are the values every new instance starts with, including the one
        /// Clone creates before copying: 21 focus planes, step 5, start position -1.27, then speeds
        /// of 5, 0.08 and 5.
        /// </summary>
        private int _focusCount = 21;//焦面数
        private float _autoFocusStep = 5;//单次检测移动长度
        private double _initialPos = -1.27;//初始位置
        private double _initialSpeed = 5;//初始运动速度
        private double _samplingSpeed = 0.08;//采样运动速度
        private double _retSpeed = 5;//返回速度
        private double _sigma = 0;//方差
        private double _zFocus = 0;//对焦Z轴的值
        /// <summary>
        /// 焦面个数
        /// </summary>
        public int FocusCount
        {
            get { return _focusCount; }
            set
            {
                // Because of this check, assigning the value already stored raises no
                // PropertyChanged. The same check guards every setter below; for the float and
                // double properties a NaN never equals itself, so assigning NaN notifies every
                // time.
                if (_focusCount != value)
                {
                    _focusCount = value;
                    // The string must match the property name exactly; a mismatch would leave
                    // bindings on FocusCount without updates.
                    OnPropertyChanged("FocusCount");
                }
            }
        }
        /// <summary>
        /// 自动对焦步长
        /// </summary>
        public float AutoFocusStep
        {
            get { return _autoFocusStep; }
            set
            {
                if (_autoFocusStep != value)
                {
                    _autoFocusStep = value;
                    OnPropertyChanged("AutoFocusStep");
                }
            }
        }
        /// <summary>
        /// 起始位置
        /// </summary>
        public double InitialPos
        {
            get { return _initialPos; }
            set
            {
                if (_initialPos != value)
                {
                    _initialPos = value;
                    OnPropertyChanged("InitialPos");
                }
            }
        }

        /// <summary>
        /// z轴移到起始位置的速度（单位：mm/s)
        /// </summary>
        public double InitialSpeed
        {
            get { return _initialSpeed; }
            set
            {
                if (_initialSpeed != value)
                {
                    _initialSpeed = value;
                    OnPropertyChanged("InitialSpeed");
                }
            }
        }
        /// <summary>
        /// 采样运动的速度（单位：mm/s)
        /// </summary>
        public double SamplingSpeed
        {
            get { return _samplingSpeed; }
            set
            {
                if (_samplingSpeed != value)
                {
                    _samplingSpeed = value;
                    OnPropertyChanged("SamplingSpeed");
                }
            }
        }

        /// <summary>
        /// 归初始位置的速度（单位：mm/s)
        /// </summary>
        public double RetSpeed
        {
            get { return _retSpeed; }
            set
            {
                if (_retSpeed != value)
                {
                    _retSpeed = value;
                    OnPropertyChanged("RetSpeed");
                }
            }
        }
        /// <summary>
        /// 方差
        /// </summary>
        public double Sigma
        {
            get { return _sigma; }
            set
            {
                if (_sigma != value)
                {
                    _sigma = value;
                    OnPropertyChanged("Sigma");
                }
            }
        }

        /// <summary>
        /// Both Threshold and Sigma start at 0.
        /// </summary>
        private double _threshold = 0;
        /// <summary>
        /// 阈值 仅限SRCNN算法使用
        /// </summary>
        public double Threshold
        {
            get { return _threshold; }
            set
            {
                if (_threshold != value)
                {
                    _threshold = value;
                    OnPropertyChanged("Threshold");
                }
            }
        }

        private int _channelIndex = 8;  
        /// <summary>
        /// 对焦时曝光通道索引
        /// </summary>
        public int ChannelIndex
        {
            get { return _channelIndex; }
            set
            {
                if (_channelIndex != value)
                {
                    _channelIndex = value;
                    OnPropertyChanged("ChannelIndex");
                }
            }
        }

        /// <summary>
        /// Gives back a new, independent object, so later changes to either instance do not affect
        /// the other.
        /// </summary>
        public AutoFocusConfig Clone()
        { 
            // The new instance starts at the field defaults, and each line below overwrites one of
            // those defaults through its setter. Only the nine public properties are copied.
            AutoFocusConfig config=new AutoFocusConfig();
            config.FocusCount = this.FocusCount;
            config.AutoFocusStep=this.AutoFocusStep ;
            config.InitialPos= this.InitialPos ; 
            config.InitialSpeed= this.InitialSpeed;
            config.SamplingSpeed=this.SamplingSpeed  ;
            config.RetSpeed= this.RetSpeed ;
            config.Sigma=this.Sigma ;
            config.Threshold=this.Threshold ;
            config.ChannelIndex=this .ChannelIndex;
            return config;
        }
    }
}
