/*
 * Checks the geometry and camera-coordinate conversions of the Algorithm singleton against the two
 * cameras that TestHost.Calibrate writes to Calib.xml, and checks that an uncalibrated camera
 * gives points back unchanged. xUnit builds a new instance for each test, so the constructor
 * resets the host and recalibrates before every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Xunit;
using Zallavo.SemiFramework.DefaultConfig.Config;
using Zallavo.SemiFramework.DefaultConfig.Vision;

namespace Zallavo.SemiFramework.DefaultConfig.Tests
{
    public class AlgorithmTests
    {
        private readonly Algorithm _algorithm = Algorithm.Instance;

        public AlgorithmTests()
        {
            new TestHost().Calibrate();
        }

        [Fact]
        public void GeometryOfLinesRotationsAndCircles()
        {
            Assert.Equal(45, _algorithm.GetTwoPointLineAngle_Real(new Point(0, 0), new Point(2, 2)), 9);
            // The slope from (2,-2) to (0,0) is -1, so the expected value is -45 and not 135: it
            // is the angle of the line, not of the direction from one point to the other.
            Assert.Equal(-45, _algorithm.GetTwoPointLineAngle_Real(new Point(2, -2), new Point(0, 0)), 9);
            Assert.Equal(-30, _algorithm.GetTwoPointLineAngle_Ruler(new Point(1, 1), new Point(1 + Math.Sqrt(3), 0)), 9);

            // Turning (2,0) by 90 about (1,0) gives (1,1), so a positive angle turns
            // counter-clockwise with y pointing up.
            Point rotated = _algorithm.GetPointAfterRotation_Real(new Point(2, 0), new Point(1, 0), 90);
            Assert.Equal(1, rotated.X, 9);
            Assert.Equal(1, rotated.Y, 9);

            double[] angles = { 0, 1, 2.5, 4 };
            // These four points lie on the circle with centre (3,-2) and radius 5, while the three
            // collinear points below have no circle and must fail.
            Assert.True(_algorithm.FitCircle(angles.Select(a => 3 + 5 * Math.Cos(a)).ToArray(), angles.Select(a => -2 + 5 * Math.Sin(a)).ToArray(), out double cx, out double cy, out double r));
            Assert.Equal(new[] { 3.0, -2.0, 5.0 }, new[] { cx, cy, r }.Select(v => Math.Round(v, 9)));
            Assert.False(_algorithm.FitCircle(new double[] { 0, 1, 2 }, new double[] { 0, 1, 2 }, out cx, out cy, out r));
        }

        [Fact]
        public void ConversionsBetweenCalibratedCameras()
        {
            // The ruler point is the input less High's offsets, 10 - 1.5 = 8.5 and 20 - (-2) = 22,
            // and the next line converts it back.
            Point ruler = _algorithm.GetRulerInCamera("High", new Point(10, 20));
            AssertPoint(8.5, 22, ruler);
            AssertPoint(10, 20, _algorithm.GetRealByCamera("High", ruler));

            // Pixel (60,40) is (10,-10) from the centre of the 100 x 100 image; times 0.001 plus
            // the offsets (1.5,-2) that gives (1.51,-2.01).
            AssertPoint(1.51, -2.01, _algorithm.GetRealByCameraPixelPoint("High", new Point(60, 40)));
            // Low's scales 0.01 and 0.02 turn the pixel offset (10,-10) into (0.1,-0.2), which is
            // subtracted from the position (10,10).
            AssertPoint(9.9, 10.2, _algorithm.MoveToPixelPoint("Low", new Point(10, 10), new Point(60, 40)));
            // (1,1) plus High's offsets (1.5,-2), less Low's zero offsets.
            AssertPoint(2.5, -1, _algorithm.CameraPointConvert("High", "Low", new Point(1, 1)));
            AssertPoint(50, 60, _algorithm.GetRotateCenter_Real());
            // Low's rotate centre (50,60) less High's offsets gives (48.5,62).
            AssertPoint(48.5, 62, _algorithm.GetRotateCenter_Ruler("High"));
            Assert.Equal(6, _algorithm.GetTwoPointXDistance_Ruler(new Point(10, 3), new Point(4, 8)), 9);
            Assert.Equal(5, _algorithm.GetTwoPointYDistance_Ruler(new Point(10, 3), new Point(4, 8)), 9);
        }

        [Fact]
        public void UncalibratedCamerasGiveTheInputBackAndTheRotateCentreFails()
        {
            AssertPoint(10, 20, _algorithm.GetRulerInCamera("Side", new Point(10, 20)));
            AssertPoint(60, 40, _algorithm.GetRealByCameraPixelPoint("Side", new Point(60, 40)));

            // With Side as the motion calibration camera there is no rotate centre, and the
            // message goes to Console.Error through ZallavoControl's MessageBox, so the test
            // captures the writer and restores it in finally.
            StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName = "Side";
            TextWriter error = Console.Error;
            StringWriter shown = new StringWriter();
            Console.SetError(shown);
            try
            {
                AssertPoint(0, 0, _algorithm.GetRotateCenter_Real());
            }
            finally
            {
                Console.SetError(error);
            }
            Assert.Contains("Side", shown.ToString());
        }

        internal static void AssertPoint(double x, double y, Point actual)
        {
            Assert.Equal(x, actual.X, 9);
            Assert.Equal(y, actual.Y, 9);
        }
    }
}
