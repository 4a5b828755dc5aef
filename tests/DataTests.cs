/*
 * Checks small data types: the channel names and rounded getters of cutting data, the copy made by
 * AutoFocusConfig.Clone, the camera limits read by CameraPorpertyExtend, and the Find helpers of
 * ObservableCollectionExtension. None of these tests builds a TestHost.
 */
using System.Linq;
using MwFramework.Device;
using Xunit;
using Zallavo.SemiFramework.DefaultConfig.AutoFocus;
using Zallavo.SemiFramework.DefaultConfig.Extends;

namespace Zallavo.SemiFramework.DefaultConfig.Tests
{
    public class DataTests
    {
        [Fact]
        public void CuttingDataInitialNamesTheChannelsAndGettersRound()
        {
            TestCuttingData data = new TestCuttingData();
            data.Initial(3);
            Assert.Equal(new[] { "CH1", "CH2", "CH3" }, data.ChannelDataList.Select(c => c.ChannelType.ToString()));

            // The getters round: the X centre to five decimals, Radius and LowCenterBaseAngle to
            // four, and AngleAdjust1 to seven.
            data.WaferCenter_Real_X = 1.1234567;
            data.Radius = 150.123456;
            data.AngleAdjust1 = 0.123456789;
            data.LowCenterBaseAngle = 2.345678;
            Assert.Equal(1.12346, data.WaferCenter_Real_X);
            Assert.Equal(150.1235, data.Radius);
            Assert.Equal(0.1234568, data.AngleAdjust1);
            Assert.Equal(2.3457, data.LowCenterBaseAngle);
        }

        [Fact]
        public void AutoFocusConfigCloneIsAnIndependentCopy()
        {
            AutoFocusConfig config = new AutoFocusConfig { FocusCount = 11, AutoFocusStep = 2.5f, InitialPos = -3, InitialSpeed = 4, SamplingSpeed = 0.5, RetSpeed = 6, Sigma = 1.5, Threshold = 0.7, ChannelIndex = 2 };

            // Changing the source after cloning shows that the clone holds its own values.
            AutoFocusConfig clone = config.Clone();
            config.FocusCount = 99;

            Assert.Equal(new double[] { 11, 2.5, -3, 4, 0.5, 6, 1.5, 0.7, 2 },
                new double[] { clone.FocusCount, clone.AutoFocusStep, clone.InitialPos, clone.InitialSpeed, clone.SamplingSpeed, clone.RetSpeed, clone.Sigma, clone.Threshold, clone.ChannelIndex });
        }

        [Fact]
        public void CameraPropertiesReadTheLimitsInOrderAndZeroWithoutACamera()
        {
            // The four MwCamera numbers come back as minimum and maximum exposure, then minimum
            // and maximum gain.
            CameraPorpertyExtend limits = new CameraPorpertyExtend(new MwCamera("Low", 10, 5000, 1, 24));
            Assert.Equal(new double[] { 10, 5000, 1, 24 }, new[] { limits.MinExposure, limits.MaxExposure, limits.MinGain, limits.MaxGain });

            // Without a camera every limit reads zero.
            CameraPorpertyExtend none = new CameraPorpertyExtend(null);
            Assert.Equal(new double[] { 0, 0, 0, 0 }, new[] { none.MinExposure, none.MaxExposure, none.MinGain, none.MaxGain });
        }

        [Fact]
        public void ObservableCollectionFindsFirstAndAll()
        {
            ObservableCollectionExtension<string> names = new ObservableCollectionExtension<string> { "Low", "High", "Laser", "Side" };

            // "Low" fails Length > 3, so the first match is "Laser". No match gives null, and
            // FindAll keeps the list order.
            Assert.Equal("Laser", names.Find(n => n.StartsWith("L") && n.Length > 3));
            Assert.Null(names.Find(n => n == "None"));
            Assert.Equal(new[] { "Low", "Laser" }, names.FindAll(n => n.StartsWith("L")));
            Assert.Empty(names.FindAll(n => n == "None"));
        }
    }
}
