/*
 * WPF value converter that turns a FloorStatus into a background brush for data binding. Every
 * status maps to one of four colours. (205,223,235) is used for 未选择, 无料片, 空 and any unlisted
 * value. (251,204,129) is used for 有料片 and the in-process statuses. (232,86,71) is used for 错层 and
 * 异常料片, and (150,210,122) for 加工完成. Failures are logged and fall back to the first colour.
 */
using System;
using System.Windows.Data;
using Zallavo.SemiFramework.DefaultConfig.SemiTermDef;
using System.Windows.Media;
using ZallaVoGeneralLog.Extension;

namespace Zallavo.SemiFramework.DefaultConfig.Convert
{
    public class FloorStatusToStatusConverterBackground : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Unboxing throws when the bound value is null or not a FloorStatus; the catch
                // below turns that into the neutral brush.
                FloorStatus floorStatus = (FloorStatus)value;
                switch (floorStatus)
                {
                    case FloorStatus.未选择:
                        // A new brush is created on every call, so each bound element receives its
                        // own instance.
                        return new SolidColorBrush(Color.FromRgb(205, 223, 235));
                    case FloorStatus.有料片:
                        return new SolidColorBrush(Color.FromRgb(251, 204, 129));
                    case FloorStatus.无料片:
                        return new SolidColorBrush(Color.FromRgb(205, 223, 235));
                    case FloorStatus.错层:
                        return new SolidColorBrush(Color.FromRgb(232, 86, 71));
                    case FloorStatus.拉料中:
                    case FloorStatus.导轨上:
                    case FloorStatus.涂胶中:
                    case FloorStatus.涂胶完成:
                    case FloorStatus.取放料吸盘:
                    case FloorStatus.上料吸盘:
                    case FloorStatus.切割中:
                    case FloorStatus.切割完成:
                    case FloorStatus.下料吸盘:
                    case FloorStatus.清洗中:
                    case FloorStatus.清洗完成:
                    case FloorStatus.回料中:
                    case FloorStatus.检测盘:
                        return new SolidColorBrush(Color.FromRgb(251, 204, 129));
                    case FloorStatus.加工完成:
                        return new SolidColorBrush(Color.FromRgb(150, 210, 122));
                    case FloorStatus.空:
                        return new SolidColorBrush(Color.FromRgb(205, 223, 235));
                    case FloorStatus.异常料片:
                        return new SolidColorBrush(Color.FromRgb(232, 86, 71));
                    default:
                        return new SolidColorBrush(Color.FromRgb(205, 223, 235));
                }
            }
            catch (Exception ex)
            {
                ex.ToString().LogInfoWrite("SemiFramework");
                return new SolidColorBrush(Color.FromRgb(205, 223, 235));
            }
        }

        /// <summary>
        /// Converting back throws, so bindings using this converter must not push values from the
        /// target back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
