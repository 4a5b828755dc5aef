/*
 * Static motion helpers for the X, Y, Z and Turn axes of GlobalDevice.CameraAxisDevices. A typical
 * move stores its target in a per-axis field. It then optionally loads that axis's speed,
 * acceleration, deceleration and jerk from MotionCommonConfigManager. Finally it delegates the
 * move itself to SafeMotorMotionBase. The focus move is delegated to MotionInitial, and the
 * wafer-edge move asks MotionInitial for its target. Both delegate fields are shared static state
 * that must be assigned before any move.
 */
using MwFramework.Device.Motion;
using Zallavo.SemiFramework.DefaultConfig.Interfaces;

namespace Zallavo.SemiFramework.DefaultConfig.Motion
{
    public class SafeMotorMotion
    {
        #region 变量定义
        /// <summary>
        /// Null until assigned, so calling a move first throws NullReferenceException. Being
        /// static, one assignment serves every caller in the process.
        /// </summary>
        public static IMotionInitial MotionInitial = null;
        public static ISafeMotorMotionBase SafeMotorMotionBase = null;
        #endregion

        #region 运动类指令

        /// <summary>
        /// Last commanded target per axis, updated by the SafeAbsolute and SafeRelative moves
        /// before the move is issued. Each keeps its starting value until the first such move on
        /// that axis.
        /// </summary>
        private static double _cmdPosition_X = -100000;
        private static double _cmdPosition_Y = -100000;
        private static double _cmdPosition_Z = -100000;
        private static double _cmdPosition_Turn = -100000;

        //Resolution
        private static double _resolution_X = 0.001;
        private static double _resolution_Y = 0.001;
        private static double _resolution_Z = 0.001;
        private static double _resolution_Turn = 0.001;
        #endregion

        #region 运动类函数
        /// <summary>
        /// Applies the profile in the order velocity, acceleration, deceleration, jerk; a null axis
        /// throws on the first call.
        /// </summary>
        public static void SetMotionCommon(IAxis axis, double vel, double acc, double dec, double jerk)
        {
            axis.SetVelocity(vel);
            axis.SetAcceleration(acc);
            axis.SetDeceleration(dec);
            axis.SetJerk(jerk);
        }

        public static void SetMotionCommon_X()
        {
            // The profile is read from the configuration singleton on every call, so edited
            // settings apply from the next move on.
            double vel = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_X.Speed;
            double acc = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_X.Acceleration;
            double dec = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_X.Deceleration;
            double jerk = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_X.Jerk;
            SetMotionCommon(GlobalDevice.CameraAxisDevices.AxisX, vel, acc, dec, jerk);
        }

        public static void SetMotionCommon_Y()
        {
            double vel = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Y.Speed;
            double acc = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Y.Acceleration;
            double dec = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Y.Deceleration;
            double jerk = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Y.Jerk;
            SetMotionCommon(GlobalDevice.CameraAxisDevices.AxisY, vel, acc, dec, jerk);
        }

        public static void SetMotionCommon_Z()
        {
            double vel = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Z.Speed;
            double acc = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Z.Acceleration;
            double dec = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Z.Deceleration;
            double jerk = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Z.Jerk;
            SetMotionCommon(GlobalDevice.CameraAxisDevices.AxisZ, vel, acc, dec, jerk);
        }

        public static void SetMotionCommon_Turn()
        {
            double vel = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Turn.Speed;
            double acc = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Turn.Acceleration;
            double dec = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Turn.Deceleration;
            double jerk = MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Turn.Jerk;
            SetMotionCommon(GlobalDevice.CameraAxisDevices.AxisTurn, vel, acc, dec, jerk);
        }

        /// <summary>
        /// 带安全检查轴位的绝对运动(主要是为了确保X轴)
        /// </summary>
        public static void SafeAbsoluteMove_X(double pos, bool isSetSpeed = true, bool block = true)
        {
            // Stored before the move is issued, so it holds the requested target even if the move
            // itself then throws.
            _cmdPosition_X = pos;
            // With isSetSpeed false, the axis keeps whatever profile the last call left on it,
            // which may have come from another caller.
            if (isSetSpeed)
                SetMotionCommon_X();
            SafeMotorMotionBase.SafeAbsoluteMove(GlobalDevice.CameraAxisDevices.AxisX, pos, block);
        }


        /// <summary>
        /// 带安全检查轴位的相对运动(主要是为了确保X轴)
        /// </summary>
        public static void SafeRelativeMove_X(double pos, bool isSetSpeed = true, bool block = true)
        {
            // The target is the current commanded position plus the offset. With X commanded at
            // 10.0 and pos 2.5, the stored target is 12.5, while only the offset 2.5 goes to
            // SafeRelativeMove.
            _cmdPosition_X = GlobalDevice.CameraAxisDevices.AxisX.GetCmdPosition() + pos;
            if (isSetSpeed)
                SetMotionCommon_X();
            SafeMotorMotionBase.SafeRelativeMove(GlobalDevice.CameraAxisDevices.AxisX, pos, block);
        }

        /// <summary>
        /// 带安全检查轴位的绝对运动(Y轴)
        /// </summary>
        public static void SafeAbsoluteMove_Y(double pos, bool isSetSpeed = true, bool block = true)
        {
            // Y, Z and Turn follow the same pattern as X: absolute moves store pos, and relative
            // moves store the current commanded position plus pos.
            _cmdPosition_Y = pos;
            if (isSetSpeed)
                SetMotionCommon_Y();
            SafeMotorMotionBase.SafeAbsoluteMove(GlobalDevice.CameraAxisDevices.AxisY, pos, block);
        }

        /// <summary>
        /// 带安全检查轴位的相对运动(Y轴)
        /// </summary>
        public static void SafeRelativeMove_Y(double pos, bool isSetSpeed = true, bool block = true)
        {
            _cmdPosition_Y = GlobalDevice.CameraAxisDevices.AxisY.GetCmdPosition() + pos;
            if (isSetSpeed)
                SetMotionCommon_Y();
            SafeMotorMotionBase.SafeRelativeMove(GlobalDevice.CameraAxisDevices.AxisY, pos, block);
        }

        /// <summary>
        /// 带安全检查轴位的绝对运动(Z轴)
        /// </summary>
        public static void SafeAbsoluteMove_Z(double pos, bool isSetSpeed = true, bool block = true)
        {
            _cmdPosition_Z = pos;
            if (isSetSpeed)
                SetMotionCommon_Z();
            SafeMotorMotionBase.SafeAbsoluteMove(GlobalDevice.CameraAxisDevices.AxisZ, pos, block);
        }

        /// <summary>
        /// 带安全检查轴位的相对运动(Z轴)
        /// </summary>
        public static void SafeRelativeMove_Z(double pos, bool isSetSpeed = true, bool block = true)
        {
            _cmdPosition_Z = GlobalDevice.CameraAxisDevices.AxisZ.GetCmdPosition() + pos;
            if (isSetSpeed)
                SetMotionCommon_Z();
            SafeMotorMotionBase.SafeRelativeMove(GlobalDevice.CameraAxisDevices.AxisZ, pos, block);
        }

        /// <summary>
        /// 带安全检查轴位的绝对运动(旋转轴)
        /// </summary>
        public static void SafeAbsoluteMove_Turn(double pos, bool isSetSpeed = true, bool block = true)
        {
            _cmdPosition_Turn = pos;
            if (isSetSpeed)
                SetMotionCommon_Turn();
            SafeMotorMotionBase.SafeAbsoluteMove(GlobalDevice.CameraAxisDevices.AxisTurn, pos, block);
        }

        /// <summary>
        /// 带安全检查轴位的相对运动(旋转轴)
        /// </summary>
        public static void SafeRelativeMove_Turn(double pos, bool isSetSpeed = true, bool block = true)
        {
            _cmdPosition_Turn = GlobalDevice.CameraAxisDevices.AxisTurn.GetCmdPosition() + pos;
            if (isSetSpeed)
                SetMotionCommon_Turn();
            SafeMotorMotionBase.SafeRelativeMove(GlobalDevice.CameraAxisDevices.AxisTurn, pos, block);
        }

        /// <summary>
        /// 移动到焦距
        /// </summary>
        public static void SafeMoveToCameraFocus(string cameraName, bool isSetSpeed = true, bool block = true)
        {
            // Only the Z profile is loaded here. The third argument to MoveToCameraFocus is fixed
            // to true, and no _cmdPosition field is updated.
            if (isSetSpeed)
                SetMotionCommon_Z();
            MotionInitial.MoveToCameraFocus(cameraName, block, true);
        }

        /// <summary>
        /// 移动到尖缺识别的阈值位
        /// </summary>
        public static void SafeMoveToWaferEdgePoint(bool isSetSpeed = true, bool block = true)
        {
            // Both the X and Y profiles are loaded because this move drives both axes.
            if (isSetSpeed)
            {
                SetMotionCommon_X();
                SetMotionCommon_Y();
            }

            double posX, posY;
            // MotionInitial supplies the target through out parameters; no _cmdPosition field is
            // updated for this move.
            MotionInitial.GetWaferEdgePatternPoint(out posX, out posY);

            // Both moves are issued with block false before any waiting, so Y is commanded without
            // first waiting on X.
            SafeMotorMotionBase.SafeAbsoluteMove(GlobalDevice.CameraAxisDevices.AxisX, posX, false);
            SafeMotorMotionBase.SafeAbsoluteMove(GlobalDevice.CameraAxisDevices.AxisY, posY, false);

            // The caller's block flag only decides whether to wait afterwards, X first and then Y,
            // each with a fixed 10000000 argument.
            if (block)
            {
                GlobalDevice.CameraAxisDevices.AxisX.WaitPosition(10000000);
                GlobalDevice.CameraAxisDevices.AxisY.WaitPosition(10000000);
            }
        }

        /// <summary>
        /// Call after a move issued with block false to wait on that axis; the Y, Z and Turn
        /// versions below do the same for their axes.
        /// </summary>
        public static void WaitPosition_X(int timeout = int.MaxValue)
        {
            GlobalDevice.CameraAxisDevices.AxisX.WaitPosition(10000000);
        }

        public static void WaitPosition_Y(int timeout = int.MaxValue)
        {
            GlobalDevice.CameraAxisDevices.AxisY.WaitPosition(10000000);
        }

        public static void WaitPosition_Z(int timeout = int.MaxValue)
        {
            GlobalDevice.CameraAxisDevices.AxisZ.WaitPosition(10000000);
        }

        public static void WaitPosition_Turn(int timeout = int.MaxValue)
        {
            GlobalDevice.CameraAxisDevices.AxisTurn.WaitPosition(10000000);
        }
        #endregion
    }
}
