/*
 * Collects the display names of the wafer calibration steps as string constants, so callers
 * compare against one shared spelling rather than retyping the Chinese text.
 */
namespace Zallavo.SemiFramework.DefaultConfig.Config
{
    /// <summary>
    /// 晶圆标定步骤名称
    /// </summary>
    public static class WaferCaliStep
    {
        public const string ThicknessMeassure = "厚度测量";
        public const string EdgePattern = "边缘识别";
        public const string ManualAngleAdjust = "手动拉直";
        public const string LowAngleAdjust = "低倍角度";
        public const string ChannelSelect = "CH选择";
        public const string WaferStepCali = "步进初步标定";
        public const string HighAngleAdjust = "高倍角度";
        public const string WaferStepOffetCali = "步进补偿";
        public const string StreetCali = "切割道标定";

        /// <summary>
        /// Lists the same nine names in a fixed order, so position 0 is ThicknessMeassure and
        /// position 8 is StreetCali.
        /// </summary>
        public static string[] StepStringList = new string[]
        {
            ThicknessMeassure,
            EdgePattern,
            ManualAngleAdjust,
            LowAngleAdjust,
            ChannelSelect,
            WaferStepCali,
            HighAngleAdjust,
            WaferStepOffetCali,
            StreetCali
        };
    }
}
