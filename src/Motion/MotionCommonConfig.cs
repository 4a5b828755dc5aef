/*
 * Holds the shared speed, acceleration, deceleration and jerk settings for the X, Y, Z and Turn
 * axes, and saves or loads them as one XML document. MotionCommonConfig owns one MotionCommonItem
 * per axis. Write serializes the whole object with XmlSerializer. Read deserializes a separate
 * instance from the file and copies each axis into this object by Clone, so this object stays the
 * same while its axis items are replaced. Each item raises a property-change notification only
 * when a value actually changes.
 */
using Stylet;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Zallavo.SemiFramework.DefaultConfig.Motion
{
    /// <summary>
    /// 公共运动配置类
    /// </summary>
    public class MotionCommonConfig: PropertyChangedBase
    {
        /// <summary>
        /// Default file location in the Semi folder under the application base directory; the
        /// constructor creates that folder so that Write to this path can open the file.
        /// </summary>
        public static readonly string FileName = AppDomain.CurrentDomain.BaseDirectory + "Semi\\MotionCommonConfig.xml";

        /// <summary>
        /// X
        /// </summary>
        public MotionCommonItem Axis_X;
        /// <summary>
        /// Y
        /// </summary>
        public MotionCommonItem Axis_Y;
        /// <summary>
        /// Z
        /// </summary>
        public MotionCommonItem Axis_Z;

        /// <summary>
        /// Turn
        /// </summary>
        public MotionCommonItem Axis_Turn;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor and runs this one during
        /// deserialization too, so every load also checks for the Semi folder. Each axis starts
        /// with the item defaults of 10, 100, 100 and 1000.
        /// </summary>
        public MotionCommonConfig()
        {
            Axis_X = new MotionCommonItem();
            Axis_Y = new MotionCommonItem();
            Axis_Z = new MotionCommonItem();
            Axis_Turn = new MotionCommonItem();
            if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Semi")) System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "Semi");
        }

        /// <summary>
        /// 读取
        /// </summary>
        /// <param name="filename"></param>
        public void Read(string filename)
        {
            // A missing file is skipped without error and the current axis values stay as they
            // are; errors from opening or deserializing are rethrown to the caller.
            try
            {
                if (File.Exists(filename))
                {
                    XmlSerializer serializer = new XmlSerializer(GetType());
                    object obj;
                    using (FileStream fs = new FileStream(filename, FileMode.Open))
                    {
                        obj = serializer.Deserialize(fs);
                    }
                    MotionCommonConfig items = obj as MotionCommonConfig;
                    // Clone gives each axis a new item holding copied values, so code that kept a
                    // reference to an earlier axis item still sees the old values after a read.
                    Axis_X = items.Axis_X.Clone();
                    Axis_Y = items.Axis_Y.Clone();
                    Axis_Z = items.Axis_Z.Clone();
                    Axis_Turn = items.Axis_Turn.Clone();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 写入
        /// </summary>
        /// <param name="filename"></param>
        public void Write(string filename)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(GetType());
                // FileMode.Create truncates an existing file, so each write replaces the whole
                // document; the static FileName is not part of the serialized data.
                using (FileStream fs = new FileStream(filename, FileMode.Create))
                {
                    serializer.Serialize(fs, this);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

    /// <summary>
    /// 公共运动配置项类
    /// </summary>
    public class MotionCommonItem : PropertyChangedBase
    {
        /// <summary>
        /// 速度
        /// </summary>
        private double _speed = 10;
        public double Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                // Because of the equality check, assigning the current value raises no
                // PropertyChanged; every property of this item follows the same rule.
                if (_speed != value)
                {
                    _speed = value;
                    OnPropertyChanged("Speed");
                }
            }
        }

        /// <summary>
        /// 加速度
        /// </summary>
        private double _acceleration = 100;
        public double Acceleration
        {
            get
            {
                return _acceleration;
            }
            set
            {
                if (_acceleration != value)
                {
                    _acceleration = value;
                    OnPropertyChanged("Acceleration");
                }
            }
        }

        /// <summary>
        /// 减速度
        /// </summary>
        private double _deceleration = 100;
        public double Deceleration
        {
            get
            {
                return _deceleration;
            }
            set
            {
                if (_deceleration != value)
                {
                    _deceleration = value;
                    OnPropertyChanged("Deceleration");
                }
            }
        }

        /// <summary>
        /// 加加速度  
        /// </summary>
        private double _jerk = 1000;
        public double Jerk
        {
            get
            {
                return _jerk;
            }
            set
            {
                if (_jerk != value)
                {
                    _jerk = value;
                    OnPropertyChanged("Jerk");
                }
            }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public MotionCommonItem Clone()
        {
            // Copies the values through the property setters, so the copy gets the source's four
            // values in place of the constructor defaults.
            MotionCommonItem clone = new MotionCommonItem();
            clone.Speed = this.Speed;
            clone.Acceleration = this.Acceleration;
            clone.Deceleration = this.Deceleration;
            clone.Jerk = this.Jerk;
            return clone;
        }
    }
}
