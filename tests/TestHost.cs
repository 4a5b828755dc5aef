/*
 * Supplies the host side that ModuleInstance.Init needs: test doubles for the motion hooks and the
 * safe moves, cutting data with no file I/O, two cameras and four simulated axes. Building a
 * TestHost clears the Semi folder and the IoC lookup, then calls Init. Calibrate writes the camera
 * calibration, and Register sets what Stylet's IoC returns, which ZallavoFramework's IoC hands on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MwFramework.Device;
using MwFramework.Device.Motion;
using Xunit;
using Zallavo.SemiFramework.DefaultConfig;
using Zallavo.SemiFramework.DefaultConfig.AutoFocus;
using Zallavo.SemiFramework.DefaultConfig.Data;
using Zallavo.SemiFramework.DefaultConfig.Interfaces;
using Zallavo.SemiFramework.DefaultConfig.SemiTermDef;

// The library keeps static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zallavo.SemiFramework.DefaultConfig.Tests
{
    /// <summary>
    /// The host's motion functions, as a test double that records what it is asked.
    /// </summary>
    public class FakeMotionInitial : IMotionInitial
    {
        /// <summary>
        /// Each MoveToCameraFocus call is kept as one string of camera, block and isInRecipe.
        /// </summary>
        public List<string> Calls = new List<string>();
        /// <summary>
        /// This is the size GetImageSettingRoi reports, and tests may change it.
        /// </summary>
        public int RoiWidth = 100;
        public int RoiHeight = 100;

        /// <summary>
        /// GetWaferEdgePatternPoint reads this, so SafeMoveToWaferEdgePoint moves to (12,34) unless
        /// a test replaces it.
        /// </summary>
        public WaferEdgeInspectPos WaferEdgeInspectPos { get; set; } = new WaferEdgeInspectPos(12, 34);

        public void MoveToCameraFocus(string cameraName, bool block = true, bool isInRecipe = false)
        {
            Calls.Add($"MoveToCameraFocus {cameraName} {block} {isInRecipe}");
        }

        /// <summary>
        /// The remaining hooks do nothing or return zero or false.
        /// </summary>
        public void RefreshAutoFocusData(ref string portName, ref AutoFocusConfig setting, string cameraName = "", EAutoFocusMode autoFocusMode = EAutoFocusMode.ByWafer, bool isInRecipe = false)
        {
        }

        public void CalculateWaferThickness(string cameraName, double focus, out double thickness)
        {
            thickness = 0;
        }

        public void GetWaferEdgePatternPoint(out double point_x, out double point_y)
        {
            point_x = WaferEdgeInspectPos.WaferEdgeInspectPosX;
            point_y = WaferEdgeInspectPos.WaferEdgeInspectPosY;
        }

        public double GetCameraStageFocus(string cameraName)
        {
            return 0;
        }

        public void GetImageSettingRoi(string cameraName, out int width, out int height)
        {
            width = RoiWidth;
            height = RoiHeight;
        }

        public bool GetIsNeedSaveAutoFocusIamge()
        {
            return false;
        }
    }

    /// <summary>
    /// The host's safe moves, as a test double that records each move.
    /// </summary>
    public class RecordingSafeMotion : ISafeMotorMotionBase
    {
        /// <summary>
        /// Every move is kept in call order as kind, axis, position and block, so tests can compare
        /// whole tuples.
        /// </summary>
        public List<(string Kind, IAxis Axis, double Position, bool Block)> Moves = new List<(string, IAxis, double, bool)>();

        public void SafeAbsoluteMove(IAxis axis, double position, bool block)
        {
            Moves.Add(("absolute", axis, position, block));
        }

        public void SafeRelativeMove(IAxis axis, double position, bool block)
        {
            Moves.Add(("relative", axis, position, block));
        }
    }

    public class TestCuttingData : CuttingDataBase
    {
        /// <summary>
        /// Read and Write are empty, so the cutting data never touches files.
        /// </summary>
        public override void Read()
        {
        }

        public override void Write()
        {
        }
    }

    /// <summary>
    /// Does the host's part: two cameras, four axes, the motion hooks and the cutting data.
    /// </summary>
    public class TestHost
    {
        /// <summary>
        /// This is the folder of the test binaries, and Semi, Calib.xml and Recipe are placed under
        /// it.
        /// </summary>
        public static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        public CameraAxisDevices Devices;
        public FakeMotionInitial Motion = new FakeMotionInitial();
        public RecordingSafeMotion SafeMotion = new RecordingSafeMotion();
        public TestCuttingData CuttingData = new TestCuttingData();

        public TestHost(bool emptySemiFolder = true)
        {
            // Deleting Semi makes Init write the default step and motion files; pass false to keep
            // the earlier files.
            if (emptySemiFolder && Directory.Exists(BaseDir + "Semi"))
                Directory.Delete(BaseDir + "Semi", true);
            // This clears services registered by an earlier test, so IoC.Get finds nothing until
            // Register is called.
            Stylet.IoC.GetInstance = null;
            // Low is index 0 and High is index 1, the order the selection tests rely on.
            Devices = new CameraAxisDevices
            {
                HardwareDeviceList = new List<HardwareDevice>
                {
                    new HardwareDevice { Camera = new MwCamera("Low") },
                    new HardwareDevice { Camera = new MwCamera("High") }
                },
                AxisX = new SimulatedAxis(),
                AxisY = new SimulatedAxis(),
                AxisZ = new SimulatedAxis(),
                AxisTurn = new SimulatedAxis()
            };
            ModuleInstance.Init(Devices, Motion, SafeMotion, CuttingData);
        }

        /// <summary>
        /// Calibrates "Low" (the motion calibration camera) and "High" in Calib.xml beside the
        /// program; both images are 100 x 100.
        /// </summary>
        public void Calibrate()
        {
            File.WriteAllText(Path.Combine(BaseDir, "Calib.xml"),
                "<Calib>" +
                "<Camera><Name>Low</Name><ScaleX>0.01</ScaleX><ScaleY>0.02</ScaleY><Width>100</Width><Height>100</Height>" +
                "<OffsetX>0</OffsetX><OffsetY>0</OffsetY><RotateCentreX>50</RotateCentreX><RotateCentreY>60</RotateCentreY></Camera>" +
                "<Camera><Name>High</Name><ScaleX>0.001</ScaleX><ScaleY>0.001</ScaleY><Width>100</Width><Height>100</Height>" +
                "<OffsetX>1.5</OffsetX><OffsetY>-2</OffsetY><RotateCentreX>0</RotateCentreX><RotateCentreY>0</RotateCentreY></Camera>" +
                "</Calib>");
            // With Low as the motion calibration camera, the real rotate centre is Low's (50,60).
            Config.StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName = "Low";
        }

        /// <summary>
        /// Registers the services that IoC hands out.
        /// </summary>
        public static void Register(params object[] services)
        {
            // The lookup returns the first service that is an instance of the requested type, or
            // null when none is.
            Stylet.IoC.GetInstance = type => Array.Find(services, s => type.IsInstanceOfType(s));
        }
    }
}
