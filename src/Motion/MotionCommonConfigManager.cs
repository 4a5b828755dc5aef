/*
 * Lazily creates one shared manager that owns the motion configuration. When InitialConfig is
 * called, it makes sure the XML file exists, seeding it with per-axis defaults on first run, and
 * then loads it. MotionCommonConfigItem stays null until InitialConfig has run.
 */
using ZallavoFramework.Core.Interfaces;
using ZallaVoGeneralLog.Extension;

namespace Zallavo.SemiFramework.DefaultConfig.Motion
{
    /// <summary>
    /// 公共运动配置管理类
    /// </summary>
    public class MotionCommonConfigManager
    {
        #region 公共属性
        /// <summary>
        /// The volatile field and the double-checked lock in Instance make concurrent first callers
        /// all receive the same single instance.
        /// </summary>
        private static volatile MotionCommonConfigManager instance = null;
        private static readonly object obj = new object();

        public static MotionCommonConfigManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (obj)
                    {
                        if (instance == null)
                        {
                            instance = new MotionCommonConfigManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// 流程配置项
        /// </summary>
        public MotionCommonConfig MotionCommonConfigItem { get { return _motionConfig; } }

        #endregion
        #region 局部变量

        //流程配置项
        private MotionCommonConfig _motionConfig = null;

        #endregion
        #region 初始化

        /// <summary>
        /// 初始化步骤配置
        /// </summary>
        public void InitialConfig()
        {

            //初始化步骤配置
            _motionConfig = new MotionCommonConfig();
            // When no file exists, defaults are written first so that the Read below always finds
            // a file. For example, X and Y get speed 100 with acceleration 1000, which is ten
            // times the item defaults, while Z keeps exactly the item defaults.
            if (!System.IO.File.Exists(MotionCommonConfig.FileName))
            {
                _motionConfig.Axis_X.Speed = 100;
                _motionConfig.Axis_X.Acceleration = 1000;
                _motionConfig.Axis_X.Deceleration = 1000;
                _motionConfig.Axis_X.Jerk = 10000;

                _motionConfig.Axis_Y.Speed = 100;
                _motionConfig.Axis_Y.Acceleration = 1000;
                _motionConfig.Axis_Y.Deceleration = 1000;
                _motionConfig.Axis_Y.Jerk = 10000;

                _motionConfig.Axis_Z.Speed = 10;
                _motionConfig.Axis_Z.Acceleration = 100;
                _motionConfig.Axis_Z.Deceleration = 100;
                _motionConfig.Axis_Z.Jerk = 1000;

                _motionConfig.Axis_Turn.Speed = 30;
                _motionConfig.Axis_Turn.Acceleration = 300;
                _motionConfig.Axis_Turn.Deceleration = 300;
                _motionConfig.Axis_Turn.Jerk = 3000;

                _motionConfig.Write(MotionCommonConfig.FileName);
            }
            // Runs on every call, so values in an existing file override the defaults set above.
            // Each call also replaces _motionConfig with a new object, so references taken earlier
            // from MotionCommonConfigItem keep pointing to the previous one.
            _motionConfig.Read(MotionCommonConfig.FileName);
        }

        #endregion
        #region 数据存储
        #endregion
    }
}
