/*
 * Checks ModuleInstance.Init and the configuration managers it sets up, then the camera selection
 * events and the safe motion wrappers. Each test builds a TestHost first, which empties the Semi
 * folder and calls Init, so the defaults are written fresh. Tests that edit a file then call
 * InitialConfig so that the manager reads it again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MwFramework.Device.Motion;
using Stylet;
using Xunit;
using Zallavo.SemiFramework.DefaultConfig.Config;
using Zallavo.SemiFramework.DefaultConfig.Data;
using Zallavo.SemiFramework.DefaultConfig.Event;
using Zallavo.SemiFramework.DefaultConfig.Motion;

namespace Zallavo.SemiFramework.DefaultConfig.Tests
{
    public class ModuleTests
    {
        /// <summary>
        /// Records each published message so that tests can count and inspect them.
        /// </summary>
        private class ListAggregator : IEventAggregator
        {
            public List<object> Messages = new List<object>();

            public void Publish(object message)
            {
                Messages.Add(message);
            }
        }

        [Fact]
        public void InitOnEmptySemiFolderWritesDefaultsAndTakesTheHostsParts()
        {
            TestHost host = new TestHost();

            // This reads the file that Init wrote on an empty Semi folder, where each step shows
            // its 1-based index, a dot and its name from WaferCaliStep.StepStringList.
            StepConfig steps = new StepConfig();
            steps.Read(StepConfig.FileName);
            Assert.Equal(WaferCaliStep.StepStringList.Select((name, i) => $"{i + 1}.{name}"), steps.StepItemList.Select(s => s.ShowName));
            Assert.Equal("1.厚度测量", steps.StepItemList[0].ShowName);
            Assert.Equal("9.切割道标定", steps.StepItemList[8].ShowName);

            MotionCommonConfig motion = new MotionCommonConfig();
            motion.Read(MotionCommonConfig.FileName);
            // The default profiles are in Speed, Acceleration, Deceleration, Jerk order: X and Y
            // are 100/1000/1000/10000, Z is a tenth of that, and Turn is 30/300/300/3000.
            Assert.Equal(new double[] { 100, 1000, 1000, 10000 }, Profile(motion.Axis_X));
            Assert.Equal(new double[] { 100, 1000, 1000, 10000 }, Profile(motion.Axis_Y));
            Assert.Equal(new double[] { 10, 100, 100, 1000 }, Profile(motion.Axis_Z));
            Assert.Equal(new double[] { 30, 300, 300, 3000 }, Profile(motion.Axis_Turn));

            // Init keeps the host's own objects, not copies, and selects the first camera.
            Assert.Same(host.Devices, GlobalDevice.CameraAxisDevices);
            Assert.Equal("Low", host.Devices.SelectedHardwareDevice.Camera.Id);
            Assert.Same(host.Motion, SafeMotorMotion.MotionInitial);
            Assert.Same(host.SafeMotion, SafeMotorMotion.SafeMotorMotionBase);
            Assert.Same(host.CuttingData, CuttingDataManager.CuttingData);

            // A host whose camera list is not yet filled, with nothing selected.
            CameraAxisDevices unfilled = new CameraAxisDevices { HardwareDeviceList = null, SelectedIndex = -1 };
            // A null camera list with index -1 must not throw, and it is still stored.
            ModuleInstance.Init(unfilled, host.Motion, host.SafeMotion, host.CuttingData);
            Assert.Same(unfilled, GlobalDevice.CameraAxisDevices);
        }

        [Fact]
        public void StepSwitchedOffIsSkippedInNumberingAndLookupIsByExactName()
        {
            new TestHost();
            StepConfig file = new StepConfig();
            file.Read(StepConfig.FileName);
            // With the second step switched off and the file read again, numbering counts only the
            // enabled steps before an item, so the off step and the step after it both show 2, and
            // the ninth step shows 8.
            file.StepItemList[1].IsDo = false;
            file.Write(StepConfig.FileName);

            StepConfigManager.Instance.InitialConfig();

            List<StepItem> items = StepConfigManager.Instance.StepConfigItem.StepItemList;
            Assert.Equal("1.厚度测量", items[0].ShowName);
            Assert.Equal("2.边缘识别", items[1].ShowName);
            Assert.Equal("2.手动拉直", items[2].ShowName);
            Assert.Equal("8.切割道标定", items[8].ShowName);
            // Lookup returns the same StepItem object, and a name that is not an exact step name
            // gives null.
            Assert.Same(items[4], StepConfigManager.Instance.GetStepItem(WaferCaliStep.ChannelSelect));
            Assert.Null(StepConfigManager.Instance.GetStepItem("ch选择"));
        }

        [Fact]
        public void MotionProfileEditedInTheFileWins()
        {
            new TestHost();
            MotionCommonConfig file = new MotionCommonConfig();
            file.Read(MotionCommonConfig.FileName);
            // Only Z's speed and jerk are edited; after the reread the file's values win, and the
            // other fields and axes keep their defaults.
            file.Axis_Z.Speed = 7;
            file.Axis_Z.Jerk = 77;
            file.Write(MotionCommonConfig.FileName);

            MotionCommonConfigManager.Instance.InitialConfig();

            Assert.Equal(new double[] { 7, 100, 100, 77 }, Profile(MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_Z));
            Assert.Equal(100, MotionCommonConfigManager.Instance.MotionCommonConfigItem.Axis_X.Speed);
        }

        [Fact]
        public void CameraSelectionPublishesTheChangeAndKeepsTheDeviceOnABadIndex()
        {
            CameraAxisDevices devices = new TestHost().Devices;
            ListAggregator aggregator = new ListAggregator();
            TestHost.Register(aggregator);

            // Changing from index 0 to 1 publishes exactly one event carrying the old and new
            // camera ids.
            devices.SelectedIndex = 1;
            CameraSelectedChangedEvent changed = Assert.IsType<CameraSelectedChangedEvent>(Assert.Single(aggregator.Messages));
            Assert.Equal("Low", changed.OldSelectedCameraId);
            Assert.Equal("High", changed.NewSelectedCameraId);
            Assert.Equal("High", devices.SelectedHardwareDevice.Camera.Id);

            // Setting the same index again still sets CameraChangedMove.
            CuttingDataManager.CameraChangedMove = false;
            devices.SelectedIndex = 1;
            Assert.True(CuttingDataManager.CameraChangedMove);

            // An index out of range keeps the previous device.
            devices.SelectedIndex = 5;
            Assert.Equal("High", devices.SelectedHardwareDevice.Camera.Id);

            // With no IoC services there is no aggregator, and the selection still changes.
            Stylet.IoC.GetInstance = null;
            devices.SelectedIndex = 0;
            Assert.Equal("Low", devices.SelectedHardwareDevice.Camera.Id);
        }

        [Fact]
        public void SafeMovesLoadTheProfileAndHandTheMoveToTheHost()
        {
            TestHost host = new TestHost();
            SimulatedAxis axisX = (SimulatedAxis)host.Devices.AxisX;

            // The X profile from the motion config is loaded into the axis before the move is
            // handed to the host's ISafeMotorMotionBase.
            SafeMotorMotion.SafeAbsoluteMove_X(25.5, true, false);
            Assert.Equal(new double[] { 100, 1000, 1000, 10000 }, new[] { axisX.Velocity, axisX.Acceleration, axisX.Deceleration, axisX.Jerk });
            Assert.Equal(("absolute", (IAxis)axisX, 25.5, false), host.SafeMotion.Moves.Last());

            // A relative move also keeps the target in a private static field: 12.5 + 0.3 = 12.8,
            // read here by reflection.
            axisX.CmdPosition = 12.5;
            SafeMotorMotion.SafeRelativeMove_X(0.3);
            Assert.Equal(("relative", (IAxis)axisX, 0.3, true), host.SafeMotion.Moves.Last());
            double target = (double)typeof(SafeMotorMotion).GetField("_cmdPosition_X", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(12.8, target, 9);

            // The edge point comes from FakeMotionInitial's WaferEdgeInspectPos (12,34); X moves
            // first, then Y, as the third and fourth recorded moves.
            SafeMotorMotion.SafeMoveToWaferEdgePoint();
            Assert.Equal(("absolute", host.Devices.AxisX, 12.0, false), host.SafeMotion.Moves[2]);
            Assert.Equal(("absolute", host.Devices.AxisY, 34.0, false), host.SafeMotion.Moves[3]);

            // Focus moves go to IMotionInitial.MoveToCameraFocus with block False and isInRecipe
            // True. Z's velocity stays 0, so no profile is loaded on Z.
            SafeMotorMotion.SafeMoveToCameraFocus("High", false, false);
            Assert.Equal("MoveToCameraFocus High False True", host.Motion.Calls.Single());
            Assert.Equal(0, ((SimulatedAxis)host.Devices.AxisZ).Velocity);
        }

        private static double[] Profile(MotionCommonItem item)
        {
            return new[] { item.Speed, item.Acceleration, item.Deceleration, item.Jerk };
        }
    }
}
