/*
 * Defines the enumerations shared across the framework for production steps, work modes, slot
 * states, wafer geometry, focus, cutting and laser options. Many members carry explicit integer
 * values, and enums without them number from zero in declaration order. Several members also carry
 * System.ComponentModel Description attributes holding display text.
 */
using Zallavo.SemiFramework.DefaultConfig.Config;

namespace Zallavo.SemiFramework.DefaultConfig.SemiTermDef
{
    /// <summary>
    /// 产品工步类型枚举
    /// </summary>
    public enum EProduceStepType
    {
        /// <summary>
        /// The members are numbered 0 to 8 in declaration order, so changing a value changes which
        /// step any stored integer maps back to.
        /// </summary>
        PowerCheck = 0,
        Load = 1,
        AutoFocus = 2,
        FindWaferCenter = 3,
        AngleAdjustInLow = 4,
        CheckChannelType = 5,
        AngleAdjustInHigh = 6,
        Cutting = 7,
        Unload = 8
    }
    /// <summary>
    /// 框架级工步类型枚举
    /// </summary>
    public enum ESemiAutoMotionType
    {
        Load = 0,
        Align = 1,
        Cutting = 2,
        Unload = 3
    }
    /// <summary>
    /// 槽位状态枚举
    /// </summary>
    public enum FloorStatus
    {
        未选择 = 0,
        有料片 = 1,
        无料片 = 2,
        错层 = 3,
        拉料中 = 4,
        导轨上 = 5,
        涂胶中 = 6,
        涂胶完成 = 7,
        取放料吸盘 = 8,
        上料吸盘 = 9,
        /// <summary>
        /// From here the values switch to hexadecimal but continue the sequence: 0xa is 10, so the
        /// enum covers 0 through 0x13 (19) with no gaps. The capital X in 0X12 and 0X13 has the
        /// same meaning.
        /// </summary>
        切割中 = 0xa,
        切割完成 = 0xb,
        下料吸盘 = 0xc,
        清洗中 = 0xd,
        清洗完成 = 0xe,
        回料中 = 0xf,
        检测盘 = 0x10,
        加工完成 = 0x11,
        空=0X12,
        异常料片=0X13
    }
    /// <summary>
    /// 作业模式
    /// </summary>
    public enum EWorkMode
    {
        Manual = 0,
        SemiAuto = 1,
        Auto = 2
    }
    /// <summary>
    /// 涂胶制程类型枚举
    /// </summary>
    public enum ECoatingProcessType
    {
        Pass = 0,
        Wash = 1,
        Dry = 2,
        Coat_M = 3,
        Coat_S = 4,
        Dry_C = 5,
        Wait = 6,
        FCLN = 7
    }
    public enum EFixPointInspectType
    {
        /// <summary>
        /// Without explicit values these run from 0 to 3, so each underlying number is one less
        /// than its point count; for example, ThreePoint is 2.
        /// </summary>
        OnePoint,
        TwoPoint,
        ThreePoint,
        FourPoint
    }

    /// <summary>
    /// 子索引类型
    /// </summary>
    public enum ESubIndexType
    {
        /// <summary>
        /// Each Sub_n equals n, so casting an index from 0 to 9 gives the matching member directly.
        /// </summary>
        Sub_0 = 0,
        Sub_1 = 1,
        Sub_2 = 2,
        Sub_3 = 3, 
        Sub_4=4,
        Sub_5=5,
        Sub_6=6,
        Sub_7=7,
        Sub_8=8,
        Sub_9=9
    }

    public enum EAutoFocusMode
    {
        /// <summary>
        /// BySetting is 0 and therefore default(EAutoFocusMode), while RefreshAutoFocusData in
        /// IMotionInitial takes ByWafer as its optional default.
        /// </summary>
        BySetting,
        ByWafer
    }

    public enum EChannelType
    {
        /// <summary>
        /// Each CHn has the value n minus 1; for example, CH9 is 8 and CH10 is 9.
        /// </summary>
        CH1 = 0,
        CH2 = 1,
        CH3 = 2,
        CH4 = 3,
        CH5 = 4,
        CH6 = 5,
        CH7 = 6,
        CH8 = 7,
        CH9 =8,
        CH10= 9
    }

    /// <summary>
    /// 切割测试模式
    /// </summary>
    public enum ECuttingTestMode
    {
        SingleLineCuttingTest = 0,
        AllLineCuttingTest = 1
    }

    public enum EAlarmHandleType
    {
        /// <summary>
        /// Call is 0, so an uninitialized EAlarmHandleType field reads as Call.
        /// </summary>
        Call,
        Retry
    }

    /// <summary>
    /// 双线模式
    /// </summary>
    public enum EDoubleMode
    {
        DoubleThin = 0,
        DoubleWide = 1
    }

    /// <summary>
    /// 平边位置
    /// </summary>
    public enum EFlatPosition
    {
        OnTop = 0,
        OnBottom = 1,
        OnLeft = 2,
        OnRight = 3
    }

    /// <summary>
    /// 晶圆尺寸
    /// </summary>
    public enum EWaferSize
    {
        /// <summary>
        /// These values are ordinals, not inch sizes: Inch_12 is 2, so casting to int does not give
        /// the diameter.
        /// </summary>
        Inch_6 = 0,
        Inch_8 = 1,
        Inch_12 = 2,
    }
    /// <summary>
    /// 晶圆类型
    /// </summary>
    public enum EWaferType
    {
        Flat = 0,
        Notch = 1,
    }
    /// <summary>
    /// 晶圆外观形貌
    /// </summary>
    public enum EWaferShape
    {
        Pattern = 0,
        Mirror = 1,
    }

    /// <summary>
    /// 测试片焦面检测模式
    /// </summary>
    public enum FocusCutMode
    {
        Line,
        Cross
    }
    public enum EInspectType
    {
        /// <summary>
        /// Code that reads the Description attribute gets this display text, while ToString still
        /// returns the member name, FixPoint.
        /// </summary>
        [System.ComponentModel.Description("中点")]
        FixPoint,
        [System.ComponentModel.Description("右边缘点")]
        OnSide,
        [System.ComponentModel.Description("左边缘点")]
        OnOtherSide,
    }

    /// <summary>
    /// 测试片测量时机
    /// </summary>
    public enum EInspectMode
    {
        [System.ComponentModel.Description("切割中")]
        AfterOneLineCut,
        [System.ComponentModel.Description("切割后")]
        AfterAllLineCut
    }

    public enum EKerfCheckType
    {
        Kerf,
        KerfTarget
    }

    /// <summary>
    /// 激光束模式
    /// </summary>
    public enum ELaserBeamMode
    {
        /// <summary>
        /// The explicit values 0 to 3 fix each mode's number no matter where the member sits, and
        /// the Description text is what a display layer shows.
        /// </summary>
        [System.ComponentModel.Description("单细线")]
        SingleThinLine = 0,
        [System.ComponentModel.Description("双细线")]
        DoubleThinLine = 1,
        [System.ComponentModel.Description("单宽线")]
        SingleWideLine = 2,
        [System.ComponentModel.Description("双宽线")]
        DoubleWideLine = 3,
    }

    /// <summary>
    /// 切割方式
    /// </summary>
    public enum EIterationCuttingMode
    { 
        /// <summary>
        /// 单方向
        /// </summary>
        [System.ComponentModel.Description("单方向")]
        OneDirection,
        /// <summary>
        /// 双方向
        /// </summary>
        [System.ComponentModel.Description("双方向")]
        TwoDirection, 
    }

    /// <summary>
    /// Up, Down, Left and Right take the values 0 to 3 in that order.
    /// </summary>
    public enum EEdgePointType
    {
        /// <summary>
        /// WaferUp
        /// </summary>
        Up,
        /// <summary>
        /// WaferDown
        /// </summary>
        Down,
        /// <summary>
        /// WaferLeft
        /// </summary>
        Left,
        /// <summary>
        /// WaferRight
        /// </summary>
        Right,

    }
    /// <summary>
    /// 参数校准对应的power点
    /// </summary>
    public enum PowerCalPosition
    {
        /// <summary>
        /// All follows the four named points and so has the value 4.
        /// </summary>
        DoubleThin1,
        DoubleThin2,
        DoubleWide1,
        DoubleWide2, 
        All,
    }
}
