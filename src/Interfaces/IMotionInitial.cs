using MwFramework.Device.Motion;
using Zallavo.SemiFramework.DefaultConfig.AutoFocus;
using Zallavo.SemiFramework.DefaultConfig.SemiTermDef;

namespace Zallavo.SemiFramework.DefaultConfig.Interfaces
{
    /// <summary>
    /// 运动控制相关
    /// </summary>
    public interface IMotionInitial
    {
        /// <summary>
        /// 晶圆4点标定坐标集合
        /// </summary>
        WaferEdgeInspectPos WaferEdgeInspectPos { get; set; }

        /// <summary>
        /// 移动到相机对焦位置
        /// </summary>
        /// <param name="cameraName">指定相机名称</param>
        /// <param name="block">是否阻塞</param>
        /// <param name="isInRecipe">是否是在做菜谱里移动</param>
        void MoveToCameraFocus(string cameraName, bool block = true, bool isInRecipe = false);

        /// <summary>
        /// 刷新自动对焦数据
        /// </summary>
        /// <param name="setting">对焦参数配置</param>
         void RefreshAutoFocusData(ref string portName,ref AutoFocusConfig setting, string cameraName="",
            EAutoFocusMode autoFocusMode = EAutoFocusMode.ByWafer, bool isInRecipe = false);

        /// <summary>
        /// 计算晶圆厚度
        /// </summary>
        /// <param name="focus"></param>
        /// <param name="thickness"></param>
        void CalculateWaferThickness(string cameraName,double focus,out double thickness);

        /// <summary>
        /// 获取晶圆边缘识别位置坐标值
        /// </summary>
        /// <param name="point_x"></param>
        /// <param name="point_y"></param>
        void GetWaferEdgePatternPoint(out double point_x, out double point_y);

        /// <summary>
        ///  获取相机焦面
        /// </summary>
        /// <param name="cameraName"></param>
        /// <returns></returns>
        double GetCameraStageFocus(string cameraName);
        /// <summary>
        /// 获取最小阈值
        /// </summary>
        /// <param name="cameraName">相机名</param>
        /// <param name="width">卡尺线宽度</param>
        /// <param name="height">曝光高度</param>
        void GetImageSettingRoi(string cameraName, out int width, out int height);

        /// <summary>
        /// 是否需要保存检测图片
        /// </summary>
        /// <returns></returns>
        bool GetIsNeedSaveAutoFocusIamge();
    }
}
