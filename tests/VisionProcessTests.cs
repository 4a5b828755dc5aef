/*
 * Checks VisionProcess with synthetic greyscale images: template matching, finding the wafer edge
 * and disc, auto focus and its saved images, and the copies made by ImageHelper and
 * ImageIdentificationResult. Each test gets a fresh host, the Low and High calibration, and a
 * parameter service holding recipe R1 with RecipeDir as its Dir. VisionProcess reads that service
 * through IoC when it is built. The helpers build row-major byte images and write the template and
 * configuration files that the vision calls read.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using MwFramework.Device.Interface;
using MwFramework.Device.Model;
using MwFramework.ManagerService;
using SemiconductorVisionAlgorithm.SemiParams;
using Xunit;
using Zallavo.SemiFramework.DefaultConfig.Config;
using Zallavo.SemiFramework.DefaultConfig.Vision;
using Point = System.Windows.Point;

namespace Zallavo.SemiFramework.DefaultConfig.Tests
{
    public class VisionProcessTests
    {
        /// <summary>
        /// The path ends with a backslash because the expected CurrentRecipePath includes one.
        /// </summary>
        private static readonly string RecipeDir = Path.Combine(TestHost.BaseDir, "Recipe", "R1") + "\\";
        private readonly TestHost _host = new TestHost();
        private readonly ParameterManager _parameters = new ParameterManager();

        public VisionProcessTests()
        {
            _host.Calibrate();
            _parameters.RecipeParameters.Add(new RecipeParameter { Dir = RecipeDir });
            _parameters.AddParameter(new Recipes { CurrentRecipeName = "R1" });
            TestHost.Register(_parameters);
        }

        [Fact]
        public void BuiltOnlyWithARecipeWhoseDirIsTheRecipePath()
        {
            // A parameter service with no current recipe makes the constructor throw; registering
            // the full service again lets it build and create the recipe folder.
            TestHost.Register(new ParameterManager());
            Exception refused = Assert.Throws<Exception>(() => new VisionProcess());
            Assert.Equal("当前Recipe为空,请先生成当前Recipe", refused.Message);

            TestHost.Register(_parameters);
            Assert.Equal(RecipeDir, new VisionProcess().CurrentRecipePath);
            Assert.True(Directory.Exists(RecipeDir));
        }

        [Fact]
        public void PatternModelFindsThePlacedTemplateAndReportsWhyItCannot()
        {
            // The 10 x 10 template has varied values from 50 to 249, so it matches in one place
            // only; it sits at rows 30-39 and columns 40-49 of a black image.
            byte[] template = Pattern(10, 10, (row, col) => (byte)(50 + (row * 31 + col * 17 + row * col * 7) % 200));
            WriteTemplate(RecipeDir + "Mark", template, 10, 10);
            CameraData image = Image(100, 100, (row, col) => row >= 30 && row < 40 && col >= 40 && col < 50 ? template[(row - 30) * 10 + col - 40] : (byte)0);
            VisionProcess vision = new VisionProcess();

            Assert.True(vision.PatternModel(image, "Low", "Mark", new Point(5, 6), out ImageIdentificationResult result));
            // The rectangle centre (44.5,34.5) is (-5.5,-15.5) pixels from the image centre. With
            // Low's scales 0.01 and 0.02 that is (-0.055,-0.31), and added to (5,6) it gives
            // (4.945,5.69).
            AlgorithmTests.AssertPoint(4.945, 5.69, result.RulerCenter);
            Assert.Equal(0, result.Angle);
            Assert.Equal(1, result.Score, 9);
            // The corners are inclusive pixel positions as (column,row), and Cross is their
            // midpoint.
            Assert.Equal(new Point(40, 30), result.Rectangle.StartPoint);
            Assert.Equal(new Point(49, 39), result.Rectangle.EndPoint);
            Assert.Equal(new Point(44.5, 34.5), result.Cross);

            // A missing template folder, and an image whose size differs from Low's calibrated 100
            // x 100, each fail with their own ErrString.
            Assert.False(vision.PatternModel(image, "Low", "Missing", new Point(5, 6), out result));
            Assert.Equal("未制作模板", result.ErrString);
            Assert.False(vision.PatternModel(Image(100, 80, (row, col) => 0), "Low", "Mark", new Point(5, 6), out result));
            Assert.Equal("图像宽高设置有误", result.ErrString);

            // Copies sit where row % 50 < 10 and column % 40 < 10, with columns 80 and above left
            // black: rows 0 and 50 by columns 0 and 40, four in all.
            CameraData copies = Image(100, 100, (row, col) => (row % 50) < 10 && (col % 40) < 10 && col < 80 ? template[row % 50 * 10 + col % 40] : (byte)0);
            // GetImageHandle allocates unmanaged memory that the caller frees with FreeHGlobal,
            // hence the finally.
            Camera camera = new Camera(100, 100, "byte", ImageHelper.GetImageHandle(copies));
            try
            {
                Assert.True(vision.PatternModels(camera, "Low", "Mark", out int count));
                Assert.Equal(4, count);
            }
            finally
            {
                Marshal.FreeHGlobal(camera.Ptr);
            }
        }

        [Fact]
        public void EdgePatternFindsTheWaferEdgeWithAndWithoutBacklight()
        {
            WriteConfig(Path.Combine(GlobalPathHelper.G_RecipeConfigurePath, "Edge"));
            // The two halves differ at column 50 in every row; the dark image is the same with the
            // greys swapped.
            CameraData brightWafer = Image(100, 100, (row, col) => col < 50 ? (byte)20 : (byte)200);
            CameraData darkWafer = Image(100, 100, (row, col) => col < 50 ? (byte)200 : (byte)20);
            VisionProcess vision = new VisionProcess();

            // There is one edge point per row, and pixel (50,70) maps to (5 + 0, 6 + 20 × 0.02) =
            // (5,6.4).
            Assert.True(vision.EdgePattern(brightWafer, "Low", "Edge", new Point(5, 6), out Point[] edge, out Point[] edgePixel));
            Assert.Equal(100, edge.Length);
            Assert.Equal(new Point(50, 70), edgePixel[70]);
            AlgorithmTests.AssertPoint(5, 6.4, edge[70]);

            // With backlight on, the bright image fails and the swapped one succeeds, so the flag
            // inverts which image gives an edge.
            StepConfigManager.Instance.StepConfigItem.IsEdgePatternUseBackLight = true;
            Assert.False(vision.EdgePattern(brightWafer, "Low", "Edge", new Point(5, 6), out edge, out edgePixel));
            Assert.True(vision.EdgePattern(darkWafer, "Low", "Edge", new Point(5, 6), out edge, out edgePixel));
            Assert.Equal(new Point(50, 70), edgePixel[70]);

            // With no configuration under NoEdge, the call fails.
            Assert.False(vision.EdgePattern(darkWafer, "Low", "NoEdge", new Point(5, 6), out edge, out edgePixel));
        }

        [Fact]
        public void InspectWaferFindsTheDiscAndInspectFragmentChecksItsInputs()
        {
            // The configuration sits under the current recipe's folder, and InspectWafer and
            // InspectFragment are given only the name with a leading backslash.
            WriteConfig(Path.Combine(GlobalPathHelper.G_RecipeConfigurePath, "R1", "Contour"));
            // A bright disc of radius 20 centred at row 40, column 60; its pixel centre comes back
            // as (60,40) in (x,y).
            CameraData disc = Image(100, 100, (row, col) => (row - 40) * (row - 40) + (col - 60) * (col - 60) <= 400 ? (byte)200 : (byte)10);
            VisionProcess vision = new VisionProcess();

            Assert.True(vision.InspectWafer(disc, "Low", "\\Contour", new Point(), out Point centerReal, out Point centerPixel, out double radius, out Point[] edgePixel));
            AlgorithmTests.AssertPoint(60, 40, centerPixel);
            Assert.InRange(radius, 19.5, 20.5);
            // A flat image has no disc, so the call fails.
            Assert.False(vision.InspectWafer(Image(100, 100, (row, col) => 10), "Low", "\\Contour", new Point(), out centerReal, out centerPixel, out radius, out edgePixel));

            Assert.True(vision.InspectFragment(disc, "Low", "\\Contour", new Point(), out centerReal, out centerPixel, out edgePixel));
            Assert.False(vision.InspectFragment(disc, "Low", "\\None", new Point(), out centerReal, out centerPixel, out edgePixel));
            // An 80 x 100 image does not match Low's calibrated size.
            Assert.False(vision.InspectFragment(Image(80, 100, (row, col) => 10), "Low", "\\Contour", new Point(), out centerReal, out centerPixel, out edgePixel));
        }

        [Fact]
        public void AutoFocusPicksTheSharpestImageAndSavesTheStack()
        {
            // Images are saved under AotoFocusImage at the root of the drive that holds the
            // binaries. The folder is emptied first so that the file check sees only this run.
            string saved = TestHost.BaseDir.Split(':')[0] + ":\\AotoFocusImage";
            if (Directory.Exists(saved))
                Directory.Delete(saved, true);
            // A ramp, a checkerboard and a flat grey image; the checkerboard has the strongest
            // gradient.
            CameraData[] stack =
            {
                Image(100, 100, (row, col) => (byte)(col * 2)),
                Image(100, 100, (row, col) => (row + col) % 2 == 0 ? (byte)0 : (byte)255),
                Image(100, 100, (row, col) => 128)
            };
            VisionProcess vision = new VisionProcess();

            // A start of 1.2 and a step of 0.05 give heights 1.2, 1.25 and 1.3. The sharpest image
            // is the second, so zFocus is 1.25, and the flat image has zero deviation.
            Assert.True(vision.AutoFocusImagesProcess(stack, 1.2, 0.05, 1, out double zFocus, out var gradient, out var deviation, true));
            Assert.Equal(1.25, zFocus, 9);
            Assert.Equal(3, gradient.Count);
            Assert.Equal(0, deviation[2]);

            // Each image is saved under its height to three decimals.
            string[] files = Directory.GetFiles(saved, "*.bmp", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "1.200.bmp", "1.250.bmp", "1.300.bmp" }, files);
            byte[] bmp = File.ReadAllBytes(Directory.GetFiles(saved, "1.250.bmp", SearchOption.AllDirectories)[0]);
            Assert.Equal("BM", Encoding.ASCII.GetString(bmp, 0, 2));
            // An 8-bit BMP has a 14-byte file header, a 40-byte info header and a 256-entry
            // palette of 4 bytes, which makes 1078. Then come 100 rows of 100 bytes with no
            // padding, since 100 is a multiple of 4.
            Assert.Equal(1078 + 100 * 100, bmp.Length);
            // Column 1 of the last stored row is 255, which in the checkerboard is image row 0, so
            // rows are written bottom-up.
            Assert.Equal(255, bmp[1078 + 99 * 100 + 1]);

            // The resolution comes from High's ScaleX and ScaleY in Calib.xml.
            vision.GetCameraResolution("High", out double rx, out double ry);
            Assert.Equal(new[] { 0.001, 0.001 }, new[] { rx, ry });
        }

        [Fact]
        public void ImageHandleAndResultsAreCopies()
        {
            CameraData image = Image(2, 2, (row, col) => (byte)(row * 2 + col + 1));
            IntPtr handle = ImageHelper.GetImageHandle(image);
            // Changing the managed buffer after GetImageHandle leaves the unmanaged bytes as they
            // were, so the handle holds a copy.
            image.BufferData[0] = 99;
            byte[] copied = new byte[4];
            Marshal.Copy(handle, copied, 0, 4);
            Marshal.FreeHGlobal(handle);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, copied);

            ImageIdentificationResult result = new ImageIdentificationResult(new Point(1, 2), 3, 0.9, new Vision.Rectangle(new Point(4, 5), new Point(6, 7)), new Point(8, 9), "e");
            // Clone makes a new Rectangle, so editing the clone's corners leaves the original's
            // alone, and it copies every other field.
            ImageIdentificationResult clone = result.Clone();
            Assert.NotSame(result.Rectangle, clone.Rectangle);
            clone.Rectangle.StartPoint = new Point(0, 0);
            Assert.Equal(new Point(4, 5), result.Rectangle.StartPoint);
            Assert.Equal(new object[] { new Point(1, 2), 3.0, 0.9, new Point(8, 9), "e", new Point(6, 7) },
                new object[] { clone.RulerCenter, clone.Angle, clone.Score, clone.Cross, clone.ErrString, clone.Rectangle.EndPoint });
        }

        private static byte[] Pattern(int width, int height, Func<int, int, byte> grey)
        {
            // Index i is row i / width and column i % width, so images are row-major.
            return Enumerable.Range(0, width * height).Select(i => grey(i / width, i % width)).ToArray();
        }

        private static CameraData Image(int width, int height, Func<int, int, byte> grey)
        {
            return new CameraData { Width = width, Height = height, BufferData = Pattern(width, height, grey) };
        }

        private static void WriteTemplate(string folder, byte[] pixels, int width, int height)
        {
            Directory.CreateDirectory(folder);
            // A binary PGM (P5) header with width, height and maximum grey 255, followed by the
            // raw pixels.
            byte[] header = Encoding.ASCII.GetBytes($"P5\n{width} {height}\n255\n");
            File.WriteAllBytes(Path.Combine(folder, "template.pgm"), header.Concat(pixels).ToArray());
        }

        private static void WriteConfig(string folder)
        {
            Directory.CreateDirectory(folder);
            // An empty vision.cfg is enough for the tests to find a configuration in that folder.
            File.WriteAllText(Path.Combine(folder, "vision.cfg"), "");
        }
    }
}
