/*
 * Wraps a calibration manager and a general vision algorithm object. It converts points between
 * ruler-image, real physical and pixel coordinates, computes line angles, distances, rotations and
 * fitted circles, and translates ruler points between cameras. Conversions without a camera
 * argument use the motion calibration camera from StepConfigManager as both source and
 * destination, while the camera variants use the given camera as the source. A failed conversion
 * is not thrown: the input point is returned unchanged. Most calls are logged to the calibration
 * log, and the two rotate-centre methods catch exceptions, show a message box and return (0,0).
 */
using System;
using System.Windows;
using MwFramework.Device.Motion;
using ZallavoControl.Controls;
using MwFramework.Device.Model;
using SemiconductorVisionAlgorithm.SemiCalib;
using SemiconductorVisionAlgorithm.SemiComAlgorithm;
using ZallaVoGeneralLog;
using System.Reflection;
using Zallavo.SemiFramework.DefaultConfig.Config;

namespace Zallavo.SemiFramework.DefaultConfig.Vision
{
    public class Algorithm
    {
        /// <summary>
        /// The volatile field and the lock give double-checked lazy creation. The outer check skips
        /// the lock once the instance exists, and the inner check stops two threads that both saw
        /// null from each building an instance.
        /// </summary>
        private static volatile Algorithm instance;
        private static readonly object obj = new object();
        public static Algorithm Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (obj)
                    {
                        if (instance == null)
                        {
                            instance = new Algorithm();
                        }
                    }
                }

                return instance;
            }
        }

        private CalibManager _calibManager;

        private ComAlgorithm _comAlgorithm;

        /// <summary>
        /// The constructor is public, so code may also build separate instances, each with its own
        /// CalibManager and ComAlgorithm. The two distance methods still convert through Instance,
        /// not through this object.
        /// </summary>
        public Algorithm()
        {
            _calibManager = new CalibManager();
            _comAlgorithm = new ComAlgorithm();
        }

        /// <summary>
        /// Copies only X and Y. This method and the next bridge the WPF Point and the vision
        /// library's point type used by every calibration call below.
        /// </summary>
        public SemiconductorVisionAlgorithm.SemiParams.Point ConvertToVisonPoint(Point point)
        {
            SemiconductorVisionAlgorithm.SemiParams.Point visionPoint = new SemiconductorVisionAlgorithm.SemiParams.Point(point.X, point.Y);
            return visionPoint;

        }
        public Point ConvertToWindowPoint(SemiconductorVisionAlgorithm.SemiParams.Point point)
        {
            Point windowPoint = new Point(point.X, point.Y);
            return windowPoint;

        }
        /// <summary>
        /// 获得旋转中心标尺图坐标
        /// </summary>
        /// <returns></returns>
        public Point GetRotateCenter_Ruler(string cameraName)
        {
            // A default Point is (0,0), which is what the catch path returns.
            Point result = new Point();

            double x, y;
            try
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数：{cameraName}", "Caibration");

                // The rotate centre is always read from the motion calibration camera, with the
                // literal 2 passed as given. cameraName only chooses the camera whose ruler frame
                // the result is expressed in.
                _calibManager.get_plate_rotate_centre(StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName, 2, out x, out y);

                Point center_real = new Point(x, y);// 得到旋转中心真实物理坐标 

                // GetRulerInCamera maps from cameraName to the motion calibration camera. If that
                // mapping fails, the real centre comes back unchanged, without an exception.
                result = GetRulerInCamera(cameraName, center_real);

                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{result.X},{result.Y}", "Caibration");

                return result;

            }
            catch (System.Exception exp)
            {
                // An exception from the calibration library is logged and shown to the user rather
                // than rethrown, so the caller receives (0,0) and cannot tell it apart from a
                // centre that really lies at the origin.
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite(exp.ToString(), "SemiFramework");
                ZallavoControl.Controls.MessageBox.Show(exp.Message);
                return result;
            }
        }
        /// <summary>
        /// 获得旋转中心真实坐标
        /// </summary>
        /// <returns></returns>
        public Point GetRotateCenter_Real()
        {
            Point result = new Point();

            double x, y;
            try
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数：{""}", "Caibration");

                // This is the same call as in GetRotateCenter_Ruler, but the physical result is
                // returned without any ruler conversion.
                _calibManager.get_plate_rotate_centre(StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName, 2, out x, out y);

                result = new Point(x, y);// 得到旋转中心真实物理坐标

                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{result.X},{result.Y}", "Caibration");
                return result;

            }
            catch (System.Exception exp)
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite(exp.ToString(), "SemiFramework");
                ZallavoControl.Controls.MessageBox.Show(exp.Message);
                return result;
            }
        }

        /// <summary>
        /// 获得两点所代表的直线的与X轴的夹角
        /// </summary>
        /// <param name="point_ruler_1">直线上的第一个点 标尺图坐标</param>
        /// <param name="point_ruler_2">直线上的第二个点 标尺图坐标</param>
        /// <returns></returns>
        public double GetTwoPointLineAngle_Ruler(Point point_ruler_1, Point point_ruler_2)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数1：{point_ruler_1.X} {point_ruler_1.Y} 参数2：{point_ruler_2.X} {point_ruler_2.Y}", "Caibration");
            // Both points are converted to physical coordinates first. If GetReal fails, it
            // returns its input, so the angle is then computed from the unconverted ruler
            // coordinates.
            Point real_point_1 = GetReal(point_ruler_1);
            Point real_point_2 = GetReal(point_ruler_2);

            double orientation;
            // Each point is passed Y before X. The orientation is then converted by
            // CalculateLineDeg, so all of the math happens inside ComAlgorithm.
            _comAlgorithm.CalculateLineOrientation(real_point_1.Y, real_point_1.X, real_point_2.Y, real_point_2.X, out orientation);
            double angle = 0;
            _comAlgorithm.CalculateLineDeg(orientation, out angle);

            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{angle}", "Caibration");
            return angle;
        }
        /// <summary>
        /// 获得两点所代表的直线的与X轴的夹角
        /// </summary>
        /// <param name="point_real_1">直线上的第一个点 物理坐标</param>
        /// <param name="point_real_2">直线上的第二个点 物理坐标</param>
        /// <returns></returns>
        public double GetTwoPointLineAngle_Real(Point point_real_1, Point point_real_2)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数1：{point_real_1.X} {point_real_1.Y} 参数2：{point_real_2.X} {point_real_2.Y}", "Caibration");
            double orientation;
            // Uses the same Y-before-X argument order as the ruler variant, but applies no
            // coordinate conversion and has no exception handling.
            _comAlgorithm.CalculateLineOrientation(point_real_1.Y, point_real_1.X, point_real_2.Y, point_real_2.X, out orientation);
            double angle = 0;
            _comAlgorithm.CalculateLineDeg(orientation, out angle);

            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{angle}", "Caibration");
            return angle;
        }

        /// <summary>
        /// 真实物理坐标转标尺图坐标
        /// </summary>
        /// <param name="realPoint"></param>
        /// <returns></returns>
        public Point GetRuler(Point realPoint)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数：{realPoint.X} {realPoint.Y} ", "Caibration");
            // Source and destination are the same camera, so this maps within the motion
            // calibration camera's own calibration.
            string sourse_camera = StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName;
            string des_camera = StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName;
            SemiconductorVisionAlgorithm.SemiParams.Point point_real;

            if (_calibManager.get_ruler_by_real(sourse_camera, des_camera, ConvertToVisonPoint(realPoint), out point_real))
            {
                Point point = ConvertToWindowPoint(point_real);
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{point.X},{point.Y}", "Caibration");
                return point;
            }
            else
            {
                // On failure the physical point is returned as if it were a ruler point.
                return realPoint;
            }
        }
        /// <summary>
        /// 标尺图坐标转真实物理坐标
        /// </summary>
        /// <param name="rulerPoint"></param>
        /// <returns></returns>
        public Point GetReal(Point rulerPoint)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数：{rulerPoint.X} {rulerPoint.Y} ", "Caibration");
            string sourse_camera = StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName;
            string des_camera = StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName;
            SemiconductorVisionAlgorithm.SemiParams.Point visionPoint;
            // Mirrors GetRuler in the other direction. The failure branch logs and then returns
            // the ruler point unchanged.
            if (_calibManager.get_real_by_ruler(sourse_camera, des_camera, ConvertToVisonPoint(rulerPoint), out visionPoint))
            {
                Point point = ConvertToWindowPoint(visionPoint);
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{point.X},{point.Y}", "Caibration");
                return point;
            }
            else
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: getreal fail 返回：{rulerPoint.X},{rulerPoint.Y}", "Caibration");
                return rulerPoint;
            }
        }
        /// <summary>
        /// 带参数的真实物理坐标转标尺图坐标
        /// </summary>
        /// <param name="cameraName"></param>
        /// <param name="realPoint"></param>
        /// <returns></returns>
        public Point GetRulerInCamera(string cameraName, Point realPoint)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name} 参数1：{cameraName}  参数2：{realPoint.X} {realPoint.Y} ", "Caibration");
            string sourse_camera = cameraName;
            // The source is the caller's camera and the destination is the motion calibration
            // camera. Passing that camera's own name gives the same result as GetRuler.
            string des_camera = StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName;
            SemiconductorVisionAlgorithm.SemiParams.Point point_real;
            if (_calibManager.get_ruler_by_real(sourse_camera, des_camera, ConvertToVisonPoint(realPoint), out point_real))
            {
                Point point = ConvertToWindowPoint(point_real);
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{point.X},{point.Y}", "Caibration");
                return point;
            }
            else
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: getruler fail 返回：{realPoint.X},{realPoint.Y}", "Caibration");
                return realPoint;
            }
        }
        /// <summary>
        /// 带参数的标尺图坐标转真实物理坐标
        /// </summary>
        /// <param name="cameraName"></param>
        /// <param name="rulerPoint"></param>
        /// <returns></returns>
        public Point GetRealByCamera(string cameraName, Point rulerPoint)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name} 参数1：{cameraName}  参数2：{rulerPoint.X} {rulerPoint.Y} ", "Caibration");
            string sourse_camera = cameraName;
            string des_camera = StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName;
            SemiconductorVisionAlgorithm.SemiParams.Point visionPoint;
            // The inverse of GetRulerInCamera, with the same source and destination roles. On
            // failure the ruler point is returned.
            if (_calibManager.get_real_by_ruler(sourse_camera, des_camera, ConvertToVisonPoint(rulerPoint), out visionPoint))
            {
                Point point = ConvertToWindowPoint(visionPoint);
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{point.X},{point.Y}", "Caibration");
                return point;
            }
            else
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 失败", "Caibration");
                return rulerPoint;
            }
        }
        /// <summary>
        /// 带参数的像素坐标转真实物理坐标
        /// </summary>
        /// <param name="cameraName"></param>
        /// <param name="pixelPoint"></param>
        /// <returns></returns>
        public Point GetRealByCameraPixelPoint(string cameraName, Point pixelPoint)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name} 参数1：{cameraName}  参数2：{pixelPoint.X} {pixelPoint.Y} ", "Caibration");
            string sourse_camera = cameraName;
            SemiconductorVisionAlgorithm.SemiParams.Point visionPoint;
            // Uses the get_real_by_ruler overload that takes only a source camera, so no
            // destination camera is involved. On failure the pixel point itself is returned.
            if (_calibManager.get_real_by_ruler(sourse_camera, ConvertToVisonPoint(pixelPoint), out visionPoint))
            {
                Point point = ConvertToWindowPoint(visionPoint);
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{point.X},{point.Y}", "Caibration");
                return point;
            }
            else
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 失败", "Caibration");
                return pixelPoint;
            }
        }

        /// <summary>
        /// 计算标尺图下两点的Y距离
        /// </summary>
        /// <param name="ruler_point_1"></param>
        /// <param name="ruler_point_2"></param>
        public double GetTwoPointYDistance_Ruler(Point ruler_point_1, Point ruler_point_2)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数1：{ruler_point_1.X} {ruler_point_1.Y} 参数2：{ruler_point_2.X} {ruler_point_2.Y}", "Caibration");
            // Converts through the shared Instance. For example, if the ruler points convert to
            // (2,10) and (7,4), the result is |4-10| = 6. Math.Abs makes the order of the two
            // points irrelevant.
            Point real_1 = Instance.GetReal(ruler_point_1);
            Point real_2 = Instance.GetReal(ruler_point_2);
            double y_distance = Math.Abs(real_2.Y - real_1.Y);
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{y_distance}", "Caibration");
            return y_distance;
        }
        /// <summary>
        /// 计算标尺图下两点的X距离
        /// </summary>
        /// <param name="ruler_point_1"></param>
        /// <param name="ruler_point_2"></param>
        /// <returns></returns>
        public double GetTwoPointXDistance_Ruler(Point ruler_point_1, Point ruler_point_2)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  参数1：{ruler_point_1.X} {ruler_point_1.Y} 参数2：{ruler_point_2.X} {ruler_point_2.Y}", "Caibration");
            // The X counterpart: with the same converted points (2,10) and (7,4), the result is
            // |7-2| = 5.
            Point real_1 = Instance.GetReal(ruler_point_1);
            Point real_2 = Instance.GetReal(ruler_point_2);
            double x_distance = Math.Abs(real_2.X - real_1.X);
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{x_distance}", "Caibration");
            return x_distance;
        }



        /// <summary>
        /// 计算真实物理坐标系下绕旋转中心旋转一定角度后坐标
        /// </summary>
        /// <param name="point"></param>
        /// <param name="center"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public Point GetPointAfterRotation_Real(Point point, Point center, double angle)
        {
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 函数名：{MethodBase.GetCurrentMethod().Name}  旋转之前的点：{point.X} {point.Y} 旋转中心：{center.X} {center.Y} 角度：{angle}", "Caibration");
            Point result = new Point();
            SemiconductorVisionAlgorithm.SemiParams.Point rotate = new SemiconductorVisionAlgorithm.SemiParams.Point();
            // The angle is passed through unchanged, so its unit and direction are whatever
            // CalculateCentreRotation defines. This method has no exception handling.
            _comAlgorithm.CalculateCentreRotation(ConvertToVisonPoint(point), ConvertToVisonPoint(center), angle, out rotate);
            result = ConvertToWindowPoint(rotate);
            ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 返回：{result.X},{result.Y}", "Caibration");
            return result;
        }

        /// <summary>
        /// 通过真实坐标拟合圆
        /// </summary>
        /// <param name="points_x"></param>
        /// <param name="points_y"></param>
        /// <param name="center_x"></param>
        /// <param name="center_y"></param>
        /// <param name="radius"></param>
        public bool FitCircle(double[] points_x, double[] points_y, out double center_x, out double center_y, out double radius)
        {

            // The arrays are forwarded as given, with points paired by index. The out values are
            // whatever ComAlgorithm writes, even when it returns false, and only a successful fit
            // is logged.
            if (_comAlgorithm.FitCircle(points_x, points_y, out center_x, out center_y, out radius))
            {
                ZallaVoGeneralLog.Extension.LogManagerExtension.LogInfoWrite($"Algorithm Write: 拟合圆中心：{center_x} {center_y} 半径：{radius}", "Caibration");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 将画面中列的位置移动到指定位置
        /// </summary>
        /// <param name="cameraName">相机名称</param>
        /// <param name="rulerPoint">要移动到的标尺图位置</param>
        /// <param name="pixelPoint">画面中列的位置</param>
        /// <returns></returns>
        public Point MoveToPixelPoint(string cameraName, Point rulerPoint, Point pixelPoint)
        {
            // rulerPoint is the target and pixelPoint the point currently in view. Both are handed
            // to approch_image_centre with the literal 0, without conversion, logging or exception
            // handling.
            SemiconductorVisionAlgorithm.SemiParams.Point moveToPoint = new SemiconductorVisionAlgorithm.SemiParams.Point(rulerPoint.X, rulerPoint.Y);
            SemiconductorVisionAlgorithm.SemiParams.Point originalPoint = new SemiconductorVisionAlgorithm.SemiParams.Point(pixelPoint.X, pixelPoint.Y);
            SemiconductorVisionAlgorithm.SemiParams.Point movePoint;
            _calibManager.approch_image_centre(cameraName, 0, originalPoint, moveToPoint, out movePoint);
            Point point = new Point(movePoint.X, movePoint.Y);
            return point;
        }
        /// <summary>
        /// 标尺图坐标转换
        /// </summary>
        /// <param name="sourseCameraName"></param>
        /// <param name="desCameraName"></param>
        /// <param name="rulerPoint"></param>
        /// <returns></returns>
        public Point CameraPointConvert(string sourseCameraName, string desCameraName, Point rulerPoint)
        {
            Point point = new Point();
            bool firstIn = true;
            // Contains is case-sensitive: "LowCam" gives true, "HighCam" gives false and "lowCam"
            // also gives false. A null source name throws NullReferenceException.
            if (sourseCameraName.Contains("Low"))
            {
                firstIn = true;
            }
            else
            {
                firstIn = false;
            }
            SemiconductorVisionAlgorithm.SemiParams.Point desPoint;
            // The result is built from desPoint as written by the library. No success check or
            // logging happens here.
            _calibManager.sensor_convert_sensor(sourseCameraName, desCameraName, firstIn, ConvertToVisonPoint(rulerPoint), out desPoint);
            point = new Point(desPoint.X, desPoint.Y);

            return point;
        }

    }
}
