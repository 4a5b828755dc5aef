/*
 * Abstract observable model of cutting geometry: wafer centre, radius, two angle corrections,
 * per-channel data, detected edge pixels, and a Low-camera centre with its base angle. Subclasses
 * decide storage through Read and Write. Numeric getters return rounded values while the fields
 * keep full precision. Setters compare against the raw field, so rounding never reaches storage.
 * ChannelData holds each channel's type, angle and reference position.
 */
using  Stylet;
using Zallavo.SemiFramework.DefaultConfig.SemiTermDef;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Zallavo.SemiFramework.DefaultConfig.Data
{
    /// <summary>
    /// Fast&Low镜头切割参数数据类
    /// </summary>
    public abstract class CuttingDataBase:PropertyChangedBase
    {
        #region 变量定义
        /// <summary>
        /// Being protected, these fields can be set by subclasses directly; that bypasses the
        /// setters and raises no PropertyChanged.
        /// </summary>
        protected double _waferCenter_Real_X = 0.0;
        protected double _waferCenter_Real_Y = 0.0;
        protected double _radius = 0.0;
        protected double _angleAdjust1 = 0.0;
        protected double _angleAdjust2 = 0.0;
        protected List<ChannelData> _channelDataList = new List<ChannelData>();
        protected List<Point> _edgePixelPoints = new List<Point>();
        protected double _lowCenter_Real_X = 0.0;
        protected double _lowCenter_Real_Y = 0.0;
        protected double _lowCenterBaseAngle = 0.0;
        #endregion

        #region 属性定义
        public double WaferCenter_Real_X
        {
            get
            {
                // Rounded to five decimals on every read: a stored 12.3456789 comes back as
                // 12.34568. The Y getter and both LowCenter coordinate getters use the same
                // precision.
                return Math.Round(_waferCenter_Real_X, 5);
            }
            set
            {
                // The comparison uses the unrounded field, so setting 12.34568 over a stored
                // 12.3456789 still counts as a change and raises PropertyChanged.
                if (_waferCenter_Real_X != value)
                {
                    _waferCenter_Real_X = value;
                    OnPropertyChanged("WaferCenter_Real_X");
                }
            }
        }

        public double WaferCenter_Real_Y
        {
            get
            {
                return Math.Round(_waferCenter_Real_Y,5);
            }
            set
            {
                if (_waferCenter_Real_Y != value)
                {
                    _waferCenter_Real_Y = value;
                    OnPropertyChanged("WaferCenter_Real_Y");
                }
            }
        }

        public double Radius
        {
            get
            {
                // Four decimals here: a stored 150.123456 reads as 150.1235.
                return Math.Round(_radius,4);
            }
            set
            {
                if (_radius != value)
                {
                    _radius = value;
                    OnPropertyChanged("Radius");
                }
            }
        }


        public double AngleAdjust1
        {
            get
            {
                // Seven decimals for both angle corrections, the finest rounding in this class.
                return Math.Round(_angleAdjust1,7);
            }
            set
            {
                if (_angleAdjust1 != value)
                {
                    _angleAdjust1 = value;
                    OnPropertyChanged("AngleAdjust1");
                }
            }
        }

        public double AngleAdjust2
        {
            get
            {
                return Math.Round(_angleAdjust2,7);
            }
            set
            {
                if (_angleAdjust2 != value)
                {
                    _angleAdjust2 = value;
                    OnPropertyChanged("AngleAdjust2");
                }
            }
        }

        public List<ChannelData> ChannelDataList
        {
            get
            {
                return _channelDataList;
            }
            set
            {
                // Reference comparison only: assigning a new list raises PropertyChanged, but
                // adding or removing items in the current list raises nothing. EdgePixelPoints
                // behaves the same way.
                if (_channelDataList != value)
                {
                    _channelDataList = value;
                    OnPropertyChanged("ChannelDataList");
                }
            }
        }

        public List<Point> EdgePixelPoints
        {
            get
            {
                return _edgePixelPoints;
            }
            set
            {
                if (_edgePixelPoints != value)
                {
                    _edgePixelPoints = value;
                    OnPropertyChanged("EdgePixelPoints");
                }
            }
        }

        public double LowCenter_Real_X
        {
            get
            {
                return Math.Round(_lowCenter_Real_X,5);
            }
            set
            {
                if (_lowCenter_Real_X != value)
                {
                    _lowCenter_Real_X = value;
                    OnPropertyChanged("LowCenter_Real_X");
                }
            }
        }

        public double LowCenter_Real_Y
        {
            get
            {
                return Math.Round(_lowCenter_Real_Y,5);
            }
            set
            {
                if (_lowCenter_Real_Y != value)
                {
                    _lowCenter_Real_Y = value;
                    OnPropertyChanged("LowCenter_Real_Y");
                }
            }
        }

        public double LowCenterBaseAngle
        {
            get
            {
                // Four decimals, matching Radius rather than the five used for the centre
                // coordinates.
                return Math.Round(_lowCenterBaseAngle,4);
            }
            set
            {
                if (_lowCenterBaseAngle != value)
                {
                    _lowCenterBaseAngle = value;
                    OnPropertyChanged("LowCenterBaseAngle");
                }
            }
        }
        #endregion

        #region 函数定义

        /// <summary>
        /// Persistence is left to subclasses; this class never invokes these itself.
        /// </summary>
        public abstract void Read();
        public abstract void Write();

        /// <summary>
        /// Rebuilds the channel list in place: the existing list is cleared and refilled, so no
        /// ChannelDataList notification fires. Channel i gets ChannelType (EChannelType)i, so the
        /// default of 2 yields the enum values with underlying numbers 0 and 1. A zero or negative
        /// count leaves the list empty.
        /// </summary>
        public void Initial(int channelNum = 2)
        {
            ChannelDataList.Clear();
            for (int i = 0; i < channelNum; i++)
            {
                ChannelData channelData = new ChannelData();
                channelData.ChannelType = (SemiTermDef.EChannelType)i;
                ChannelDataList.Add(channelData);
            }
        }

        #endregion
    }

    /// <summary>
    /// Observable settings of one cutting channel. Setters raise PropertyChanged only on a real
    /// change, and a new instance starts with type CH1 and all positions and the angle at zero.
    /// </summary>
    public class ChannelData : PropertyChangedBase
    {
        #region 变量定义
        private SemiTermDef.EChannelType _channelType = SemiTermDef.EChannelType.CH1;
        private double _channelAngle = 0;
        private double _referenceXPosition = 0;
        private double _referenceYPosition = 0;
        #endregion

        #region 属性定义
        public SemiTermDef.EChannelType ChannelType
        {
            get { return _channelType; }
            set
            {
                if (_channelType != value)
                {
                    _channelType = value;
                    OnPropertyChanged("ChannelType");
                }
            }
        }

        public double ChannelAngle
        {
            get { return _channelAngle; }
            set
            {
                if (_channelAngle != value)
                {
                    _channelAngle = value;
                    OnPropertyChanged("ChannelAngle");
                }
            }
        }

        public double ReferenceXPosition
        {
            get { return _referenceXPosition; }
            set
            {
                if (_referenceXPosition != value)
                {
                    _referenceXPosition = value;
                    OnPropertyChanged("ReferenceXPosition");
                }
            }
        }

        public double ReferenceYPosition
        {
            get { return _referenceYPosition; }
            set
            {
                if (_referenceYPosition != value)
                {
                    _referenceYPosition = value;
                    OnPropertyChanged("ReferenceYPosition");
                }
            }
        }
        #endregion
    }
}
