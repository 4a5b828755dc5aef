/*
 * Wraps the vision algorithm library behind one lazily created instance for template matching,
 * wafer edge finding, whole-view contour fitting, autofocus scoring and pixel scale lookup. Each
 * image method follows the same path: log the call, build a recipe folder path and require it to
 * exist and hold files, check the image size against the camera's configured ROI, copy the image
 * into unmanaged memory held by a Camera object, call the library, convert its points to WPF
 * points, and free the buffer in finally. Failures are caught, logged to the SemiFramework log and
 * reported as false instead of being thrown. Recipe paths come from the parameter manager, which
 * is resolved through IoC when the instance is created.
 */
using Zallavo.SemiFramework.DefaultConfig.Config;
using Zallavo.SemiFramework.DefaultConfig.Motion;
using ZallavoFramework.Core.Interfaces;
using ZallaVoGeneralLog.Extension;
using MwFramework.Device.Interface;
using MwFramework.Device.Model;
using MwFramework.ManagerService;
using SemiconductorVisionAlgorithm.SemiCalib;
using SemiconductorVisionAlgorithm.SemiParams;
using SemiconductorVisionAlgorithm.SemiWaferRecip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Zallavo.SemiFramework.DefaultConfig.Vision
{
    public class VisionProcess
    {
        #region 公共属性
        /// <summary>
        /// The double-checked lock on obj gives one shared instance. The constructor throws when no
        /// recipe parameters exist, so the first Instance access can throw, and a later access then
        /// tries construction again.
        /// </summary>
        private static volatile VisionProcess instance = null;
        private static readonly object obj = new object();

        public static VisionProcess Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (obj)
                    {
                        if (instance == null)
                        {
                            instance = new VisionProcess();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// _currentPPID is overwritten with the current recipe name on each InspectWafer or
        /// InspectFragment call and is used only to build their folder paths.
        /// </summary>
        private string _currentRecipePath = "";
        private string _currentPPID = "";

        /// <summary>
        /// 当前产品配方文件夹路径
        /// </summary>
        public string CurrentRecipePath
        {
            get
            {
                // Read again on every access, so a change to the first recipe parameter's Dir
                // applies to the next match call. Callers append a model name directly, so Dir
                // must end with a path separator for the result to be a subfolder.
                _currentRecipePath = _paramList.RecipeParameters[0].Dir;
                return _currentRecipePath;
            }
        }

        #endregion
        #region 局部变量

        /// <summary>
        /// _waferRecips handles template matching and whole-view contour fitting; _calibManager
        /// handles edge finding, focus scoring, image saving and pixel scale.
        /// </summary>
        SemiconductorVisionAlgorithm.SemiWaferRecip.WaferRecips _waferRecips;
        SemiconductorVisionAlgorithm.SemiCalib.CalibManager _calibManager;

        IParamList _paramList;

        #endregion
        #region 构造函数
        public VisionProcess()
        {
            _waferRecips = new WaferRecips();
            _calibManager = new CalibManager();
            _paramList = IoC.Get<IParameterManager>() as IParamList;
            // At least one recipe entry is required. The first entry's Dir is the base folder for
            // template matching and is created on disk if it is missing.
            if (_paramList.RecipeParameters.Count>0)
            {
                _currentRecipePath = _paramList.RecipeParameters[0].Dir;
                if (_currentRecipePath != null)
                {
                    if (!Directory.Exists(_currentRecipePath))
                    {
                        Directory.CreateDirectory(_currentRecipePath);
                    }
                }
            }
            else
            {
                throw new Exception("当前Recipe为空,请先生成当前Recipe");
            }
        }

        #endregion
        #region 坐标转换

        /// <summary>
        /// 转换为Vison坐标点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public Point ConvertToVisonPoint(System.Windows.Point point)
        {
            // Both conversions copy X and Y unchanged, with no scaling; the pixel results in the
            // detection methods below swap X and Y instead.
            Point p = new Point(point.X, point.Y);
            return p;
        }

        /// <summary>
        /// 转换为Window坐标点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public System.Windows.Point ConvertToWindowPoint(Point point)
        {
            System.Windows.Point p = new System.Windows.Point(point.X, point.Y);
            return p;
        }


        #endregion

        #region 开料打点、制片
        /// <summary>
        /// Matches a trained template in the folder CurrentRecipePath + modelName, starting from
        /// point, and returns the match as an ImageIdentificationResult. On success the position is
        /// the second returned coordinate and the angle is negated, and the rectangle corners and
        /// pixel point have the library's X and Y swapped. If the library simply reports no match,
        /// the method returns false and result stays null. On an exception, result carries the
        /// message in ErrString, with zero values if nothing was built yet.
        /// </summary>
        public bool PatternModel(CameraData image, string cameraName, string modelName, System.Windows.Point point, out ImageIdentificationResult result)
        {
            Camera cameraData = new Camera();
            result = null;
            try
            {
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 函数名：{MethodInfo.GetCurrentMethod().Name}  参数1：{nameof(image)}, 参数2：{cameraName}, 参数3：{modelName}", "Caibration");
                string recipepath = CurrentRecipePath + modelName;
                // A missing folder and an empty folder both count as an untrained template and
                // throw, which the catch turns into false.
                if (Directory.Exists(recipepath))
                {
                    string[] file = Directory.GetFiles(recipepath);
                    if (file.Length == 0)
                    {
                        throw new Exception("未制作模板");
                    }
                }
                else
                {
                    throw new Exception("未制作模板");
                }

                // The image must have exactly the width and height configured for this camera; a
                // mismatch is rejected before any unmanaged memory is allocated.
                Motion.SafeMotorMotion.MotionInitial.GetImageSettingRoi(cameraName, out int width, out int height);
                if (image.Height != height || image.Width != width)
                {
                    throw new Exception("图像宽高设置有误");
                }

                // The pointer from GetImageHandle is released with FreeHGlobal in finally, whether
                // the call succeeds, fails or throws.
                cameraData.Ptr = ImageHelper.GetImageHandle(image);
                cameraData.Height = (int)image.Height;
                cameraData.Width = (int)image.Width;
                System.Windows.Point p = new System.Windows.Point(point.X, point.Y);
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 函数名：{" _waferRecips.match_image"}  参数1：{nameof(image)}, 参数2：{cameraName}, 参数3：{recipepath} 参数4：{p.X},{p.Y}", "Caibration");

                if (!_waferRecips.match_image(cameraData, cameraName, recipepath, ConvertToVisonPoint(p), out Template template, out Point[] newCoord, out double angle, out double matchScore, out Rectangle1 rectangle, out Point newCoordPixel))
                {
                    return false;
                }
                // At least two coordinates are required because index 1 is used as the reported
                // position below.
                if (newCoord.Length < 2)
                {
                    throw new Exception("返回坐标点为空");
                }

                System.Windows.Point pdata = new System.Windows.Point(newCoord[1].X, newCoord[1].Y);
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 返回：{pdata.X},{pdata.Y}", "Caibration");
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 返回：{angle}", "Caibration");
                // The sign of the angle is flipped before reporting; for example, a library angle
                // of 1.5 is returned as -1.5.
                angle = (-1) * angle;
                result = new ImageIdentificationResult(pdata, angle, matchScore, new Rectangle(new System.Windows.Point(rectangle.Start_Y, rectangle.Start_X), new System.Windows.Point(rectangle.End_Y, rectangle.End_X)), new System.Windows.Point(newCoordPixel.Y, newCoordPixel.X), "");
                return true;
            }
            catch (Exception e)
            {
                LogManagerExtension.LogInfoWrite(e.ToString(), "SemiFramework");
                if (result == null)
                {
                    result = new ImageIdentificationResult(new System.Windows.Point(0, 0), 0, 0, new Rectangle(new System.Windows.Point(0, 0), new System.Windows.Point(0, 0)), new System.Windows.Point(0, 0), e.Message);

                }
                else
                {
                    result.ErrString = e.Message;
                }
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(cameraData.Ptr);
            }
        }

        /// <summary>
        /// Counts the template matches in an already prepared Camera image against the recipe
        /// folder, and sets num to the number of templates returned. Unlike PatternModel, it does
        /// no size check and does not free image.Ptr, so that buffer stays with the caller.
        /// </summary>
        public bool PatternModels(Camera image, string cameraName, string modelName, out int num)
        {
            num = 0;
            try
            {
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 函数名：{MethodInfo.GetCurrentMethod().Name}  参数1：{nameof(image)}, 参数2：{cameraName}, 参数3：{modelName}", "Caibration");
                string recipepath = CurrentRecipePath + modelName;
                if (Directory.Exists(recipepath))
                {
                    string[] file = Directory.GetFiles(recipepath);
                    if (file.Length == 0)
                    {
                        throw new Exception("未制作模板");
                    }
                }
                else
                {
                    throw new Exception("未制作模板");
                }


                // Scores and rectangles come back from the library but are discarded; only the
                // template count leaves this method.
                if (!_waferRecips.match_image(image, recipepath, out Template[] template, out double[] matchscore , out Rectangle1[] rectangle, true))
                {
                    return false;
                }
                num = template.Length;
                return true;
            }
            catch (Exception e)
            {
                LogManagerExtension.LogInfoWrite(e.ToString(), "SemiFramework");
                return false;
            }
        }
        #endregion
        #region 边缘识别
        /// <summary>
        /// Finds wafer edge points near point using the folder G_RecipeConfigurePath\modelName
        /// rather than the current recipe path. edgePoints receive the library's points unchanged,
        /// while edgePointsPixel swap X and Y. On failure both outputs keep a one-element
        /// placeholder array.
        /// </summary>
        public bool EdgePattern(CameraData image, string cameraName, string modelName, System.Windows.Point point, out System.Windows.Point[] edgePoints, out System.Windows.Point[] edgePointsPixel)
        {
            Camera cameraData = new Camera();
            edgePoints = new System.Windows.Point[1];
            edgePointsPixel = new System.Windows.Point[1];
           
            try
            {
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 函数名：{MethodInfo.GetCurrentMethod().Name}  参数1：{nameof(image)}, 参数2：{cameraName}, 参数3：{modelName} 参数4：{point.X},{point.Y}", "Caibration");
                string recipepath = GlobalPathHelper.G_RecipeConfigurePath + "\\" + modelName;
                if (Directory.Exists(recipepath))
                {
                    string[] file = Directory.GetFiles(recipepath);
                    if (file.Length == 0)
                    {
                        throw new Exception("边缘识别视觉配置文件不存在");
                    }
                }
                else
                {
                    throw new Exception("边缘识别视觉配置文件不存在");
                }
                //边缘处理 
                //图像宽高
                Motion.SafeMotorMotion.MotionInitial.GetImageSettingRoi(cameraName, out int width, out int height);
                if (image.Height != height || image.Width != width)
                {
                    throw new Exception("图像宽高设置有误");
                }
                cameraData.Ptr = ImageHelper.GetImageHandle(image);
                cameraData.Height = (int)image.Height;
                cameraData.Width = (int)image.Width;

                Point[] edge;
                Point[] edgepixel;
                // The step configuration's back-light flag only chooses the last argument passed
                // to calib_wafer_edge; the two branches are otherwise identical.
                if (StepConfigManager.Instance.StepConfigItem.IsEdgePatternUseBackLight)
                {
                    if (!_calibManager.calib_wafer_edge(cameraData, cameraName, 0, ConvertToVisonPoint(point), recipepath, out edge, out edgepixel, true))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!_calibManager.calib_wafer_edge(cameraData, cameraName, 0, ConvertToVisonPoint(point), recipepath, out edge, out edgepixel, false))
                    {
                        return false;
                    }
                }
               

                // An empty result is treated as an error. The loop expects edgepixel to hold at
                // least as many points as edge.
                if (edge.Length == 0)
                {
                    throw new Exception("返回点为空");
                }
                edgePoints = new System.Windows.Point[edge.Length];
                edgePointsPixel = new System.Windows.Point[edge.Length];
                for (int i = 0; i < edge.Length; i++)
                {
                    edgePoints[i] = ConvertToWindowPoint(edge[i]);
                    // Pixel points are stored as (Y, X); for example, a library pixel (120, 340)
                    // becomes (340, 120).
                    edgePointsPixel[i] = new System.Windows.Point(edgepixel[i].Y, edgepixel[i].X);
                }
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 返回点数量：{edgePoints.Length}", "Caibration");
                return true;
            }
            catch (Exception e)
            {
                LogManagerExtension.LogInfoWrite(e.ToString(), "SemiFramework");
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(cameraData.Ptr);
            }
        }

        #endregion
        #region 轮廓识别
        /// <summary>
        /// Fits the wafer outline across the whole image using the contour settings in a folder
        /// built from G_RecipeConfigurePath, the current recipe name and modelName, where the last
        /// two are joined without a separator. On success radius and centerPixel come from
        /// edge_all_view_contour. The center keeps the library's X and Y order, unlike the swapped
        /// pixel points elsewhere.
        /// </summary>
        public bool InspectWafer(CameraData image, string cameraName, string modelName, System.Windows.Point point, out System.Windows.Point centerReal, out System.Windows.Point centerPixel, out double radius, out System.Windows.Point[] edgePointsPixel)
        {
            Camera cameraData = new Camera();
            centerReal = new System.Windows.Point();
            centerPixel = new System.Windows.Point();
            radius = 0;
            edgePointsPixel = new System.Windows.Point[1];
            try
            {
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 函数名：{MethodInfo.GetCurrentMethod().Name}  参数1：{nameof(image)}, 参数2：{cameraName}, 参数3：{modelName} 参数4：{point.X},{point.Y}", "Caibration");
                // The current recipe name is read on every call, so switching recipes changes the
                // folder used by the next inspection.
                _currentPPID = _paramList.GetParameter<Recipes>().CurrentRecipeName;
                string recipepath = GlobalPathHelper.G_RecipeConfigurePath +"\\"+  _currentPPID + modelName;
                if (Directory.Exists(recipepath))
                {
                    string[] file = Directory.GetFiles(recipepath);
                    if (file.Length == 0)
                    {
                        throw new Exception("轮廓识别视觉配置文件不存在");
                    }
                }
                else
                {
                    throw new Exception("轮廓识别视觉配置文件不存在");
                }
                //图像宽高
                Motion.SafeMotorMotion.MotionInitial.GetImageSettingRoi(cameraName, out int width, out int height);
                if (image.Height != height || image.Width != width)
                {
                    throw new Exception("图像宽高设置有误");
                }
                cameraData.Ptr = ImageHelper.GetImageHandle(image);
                cameraData.Height = (int)image.Height;
                cameraData.Width = (int)image.Width;

                //调用算法库获取轮廓
                bool ret = _waferRecips.edge_all_view_contour(cameraData, recipepath, out radius, out Point pcenter);
                if (ret)
                {
                    centerPixel = new System.Windows.Point(pcenter.X, pcenter.Y);
                }
                else
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogManagerExtension.LogInfoWrite(e.ToString(), "SemiFramework");
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(cameraData.Ptr);
            }
        }

        public bool InspectFragment(CameraData image, string cameraName, string modelName, System.Windows.Point point, out System.Windows.Point centerReal, out System.Windows.Point centerPixel, out System.Windows.Point[] edgePointsPixel)
        {
            centerReal = new System.Windows.Point();
            centerPixel = new System.Windows.Point();
            edgePointsPixel = new System.Windows.Point[1];
            Camera cameraData = new Camera();
            try
            {
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 函数名：{MethodInfo.GetCurrentMethod().Name}  参数1：{nameof(image)}, 参数2：{cameraName}, 参数3：{modelName} 参数4：{point.X},{point.Y}", "Caibration");
                // Builds its folder by the same rule as InspectWafer, so both methods look in the
                // same folder when given the same modelName.
                _currentPPID = _paramList.GetParameter<Recipes>().CurrentRecipeName;
                string recipepath = GlobalPathHelper.G_RecipeConfigurePath +"\\"+  _currentPPID + modelName;
                if (Directory.Exists(recipepath))
                {
                    string[] file = Directory.GetFiles(recipepath);
                    if (file.Length == 0)
                    {
                        throw new Exception("轮廓识别视觉配置文件不存在");
                    }
                }
                else
                {
                    throw new Exception("轮廓识别视觉配置文件不存在");
                }
                //图像宽高
                Motion.SafeMotorMotion.MotionInitial.GetImageSettingRoi(cameraName, out int width, out int height);
                if (image.Height != height || image.Width != width)
                {
                    throw new Exception("图像宽高设置有误");
                }
                cameraData.Ptr = ImageHelper.GetImageHandle(image);
                cameraData.Height = (int)image.Height;
                cameraData.Width = (int)image.Width;

                return true;
            }
            catch (Exception e)
            {
                LogManagerExtension.LogInfoWrite(e.ToString(), "SemiFramework");
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(cameraData.Ptr);
            }
        }
        #endregion
        #region 调焦
        /// <summary>
        /// Computes a focus Z from a stack of images taken at evenly spaced heights, with image i
        /// taken to be at zStartPos + i * zStep. Each image is copied into its own unmanaged buffer
        /// and can be saved as a bitmap named by its height. The stack then goes to get_focus_pos,
        /// which returns the focus position plus gradient and deviation arrays. Any failure leaves
        /// zFocus at 0 and both lists empty.
        /// </summary>
        public bool AutoFocusImagesProcess(CameraData[] images, double zStartPos, double zStep, double sigma, out double zFocus, out List<double> focusGradient, out List<double> focusDeviation, bool isSaveImage = false)
        {
            zFocus = 0;
            focusGradient = new List<double>();
            focusDeviation = new List<double>();
            Camera[] cameraDatas = new Camera[images.Length];
            try
            {
                // Keeps only the drive letter of the base directory; for example, a base of
                // D:\App\ gives D, so images go to D:\AotoFocusImage\<timestamp>. The folder is
                // created on every call, even when isSaveImage is false.
                string rootPath = AppDomain.CurrentDomain.BaseDirectory.Split(':')[0];
                string time = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                string imageFolder = $"{rootPath}:\\AotoFocusImage\\{time}";
                if (!Directory.Exists(imageFolder))
                {
                    Directory.CreateDirectory(imageFolder);
                }
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 函数名：{MethodInfo.GetCurrentMethod().Name}  zStartPos：{zStartPos}, zStep：{zStep}, sigma：{sigma} ", "Caibration");
                SensorFocus sensorFocus = new SensorFocus();
                sensorFocus.Images = new Camera[images.Length];
                for (int i = 0; i < images.Length; i++)
                {
                    // Each image gets its own unmanaged copy of the buffer, freed in finally.
                    IntPtr ptr = ImageHelper.BytesToIntptr(images[i].BufferData);
                    Camera cameraData = new Camera((int)images[i].Height, (int)images[i].Width, "byte", ptr);
                    // Storing each Camera as soon as it is built lets finally free the buffers
                    // already allocated if a later copy throws.
                    cameraDatas[i] = cameraData;
                }
                if (isSaveImage)
                {
                    for (int i = 0; i < cameraDatas.Length; i++)
                    {
                        // File names carry each image's Z to three decimals; for example,
                        // zStartPos 1.2 and zStep 0.05 give 1.200.bmp, 1.250.bmp and 1.300.bmp.
                        string path = $"{imageFolder}\\{(zStartPos + i * zStep).ToString("0.000")}.bmp";
                        _calibManager.WriteImage(cameraDatas[i], path);
                    }
                }
               
                sensorFocus.Zstpos = zStartPos;
                sensorFocus.Step = zStep;
                sensorFocus.Kerner = 3;
                sensorFocus.Sigma = sigma;
                
                if (!_calibManager.get_focus_pos(cameraDatas, sensorFocus, out double zautofocus, out double[] zFocusGradient, out double[] zFocusdeviation))
                    return false;
                zFocus = zautofocus;
                focusGradient = zFocusGradient.ToList();
                focusDeviation = zFocusdeviation.ToList();
                LogManagerExtension.LogInfoWrite($"VisionProcess Write: 返回zFocus：{zautofocus}", "Caibration");
                return true;
            }
            catch (Exception e)
            {
                LogManagerExtension.LogInfoWrite(e.ToString(), "SemiFramework");
                return false;
            }
            finally
            {
                // Slots stay null when the copy loop stops early on an exception, so only buffers
                // that were actually allocated are freed.
                foreach (Camera cameraData in cameraDatas)
                {
                    if (null != cameraData)
                        Marshal.FreeHGlobal(cameraData.Ptr);
                }
            }
        }
        #endregion
        #region 计算
        /// <summary>
        /// Returns the pixel scale for cameraName from the calibration manager, always passing 0 as
        /// the second argument. Unlike the other methods here, this one lets library exceptions
        /// propagate to the caller.
        /// </summary>
        public void GetCameraResolution(string cameraName, out double rx, out double ry)
        {
            _calibManager.get_pixel_scale(cameraName, 0, out rx, out ry);
        }
        #endregion
    }
}
