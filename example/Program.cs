/*
 * Builds a simulated host of two cameras, "Low" and "High", and four simulated axes. It registers
 * a parameter manager and a printing event aggregator with the IoC locator, then passes the
 * devices and three host hook objects to ModuleInstance.Init. It then lists the calibration steps,
 * selects the second camera, moves X and prints the axis state, and converts a point for the High
 * camera. The nested host classes answer the library's callbacks with fixed values and write
 * commanded positions straight onto the simulated axes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using MwFramework.Device;
using MwFramework.Device.Interface;
using MwFramework.Device.Motion;
using MwFramework.ManagerService;
using Stylet;
using Zallavo.SemiFramework.DefaultConfig;
using Zallavo.SemiFramework.DefaultConfig.AutoFocus;
using Zallavo.SemiFramework.DefaultConfig.Config;
using Zallavo.SemiFramework.DefaultConfig.Data;
using Zallavo.SemiFramework.DefaultConfig.Event;
using Zallavo.SemiFramework.DefaultConfig.Interfaces;
using Zallavo.SemiFramework.DefaultConfig.Motion;
using Zallavo.SemiFramework.DefaultConfig.SemiTermDef;
using Zallavo.SemiFramework.DefaultConfig.Vision;

namespace Example
{
    /// <summary>
    /// Does the host's part: devices, services, motion hooks and cutting data, then uses the library.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            CameraAxisDevices devices = new CameraAxisDevices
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

            // The locator and recipe data are set up before Init, so they are in place for
            // anything Init looks up.
            ParameterManager parameters = new ParameterManager();
            parameters.RecipeParameters.Add(new RecipeParameter { Dir = AppDomain.CurrentDomain.BaseDirectory + "Recipe\\Demo\\" });
            // GetParameter<Recipes> finds this object by type, returning the first Recipes added.
            parameters.AddParameter(new Recipes { CurrentRecipeName = "Demo" });
            PrintingAggregator aggregator = new PrintingAggregator();
            // Type checks go in order, so a request for object gets the aggregator, IParamList or
            // IParameterManager gets the parameter manager, and any other type gets null.
            IoC.GetInstance = type => type.IsInstanceOfType(aggregator) ? aggregator : type.IsInstanceOfType(parameters) ? (object)parameters : null;

            ModuleInstance.Init(devices, new HostMotion(), new HostSafeMotion(), new HostCuttingData());
            StepConfigManager.Instance.StepConfigItem.MotionCaliCameraName = "Low";

            Console.WriteLine("Calibration steps:");
            foreach (StepItem step in StepConfigManager.Instance.StepConfigItem.StepItemList)
                Console.WriteLine("  " + step.ShowName);

            devices.SelectedIndex = 1;

            SafeMotorMotion.SafeAbsoluteMove_X(25.5);
            // This cast holds because AxisX was created as a SimulatedAxis; Velocity stays 0
            // unless something calls SetVelocity on it.
            SimulatedAxis axisX = (SimulatedAxis)devices.AxisX;
            Console.WriteLine($"Axis X at {axisX.GetCmdPosition()} with speed {axisX.Velocity}");

            Point ruler = Algorithm.Instance.GetRulerInCamera("High", new Point(10, 20));
            Console.WriteLine($"Real (10, 20) seen by High is ruler ({ruler.X}, {ruler.Y})");
        }

        /// <summary>
        /// Any other message prints as "Event " plus its ToString, because the as-cast yields null
        /// for it.
        /// </summary>
        private class PrintingAggregator : IEventAggregator
        {
            public void Publish(object message)
            {
                CameraSelectedChangedEvent changed = message as CameraSelectedChangedEvent;
                Console.WriteLine(changed == null ? "Event " + message : $"Camera changed from {changed.OldSelectedCameraId} to {changed.NewSelectedCameraId}");
            }
        }

        private class HostSafeMotion : ISafeMotorMotionBase
        {
            /// <summary>
            /// There is no real motion, so block changes nothing and the move completes at once.
            /// </summary>
            public void SafeAbsoluteMove(IAxis axis, double position, bool block)
            {
                ((SimulatedAxis)axis).CmdPosition = position;
            }

            /// <summary>
            /// The value is an offset: 25.5 followed by a relative move of 2 gives 27.5.
            /// </summary>
            public void SafeRelativeMove(IAxis axis, double position, bool block)
            {
                ((SimulatedAxis)axis).CmdPosition += position;
            }
        }

        private class HostMotion : IMotionInitial
        {
            public WaferEdgeInspectPos WaferEdgeInspectPos { get; set; } = new WaferEdgeInspectPos(100, 20);

            public void MoveToCameraFocus(string cameraName, bool block = true, bool isInRecipe = false)
            {
                // The target Z is the per-camera stage focus, 3.2 for High and 3.0 for any other
                // name.
                SafeMotorMotion.SafeAbsoluteMove_Z(GetCameraStageFocus(cameraName), false, block);
            }

            /// <summary>
            /// Left empty, so the ref arguments come back unchanged.
            /// </summary>
            public void RefreshAutoFocusData(ref string portName, ref AutoFocusConfig setting, string cameraName = "", EAutoFocusMode autoFocusMode = EAutoFocusMode.ByWafer, bool isInRecipe = false)
            {
            }

            public void CalculateWaferThickness(string cameraName, double focus, out double thickness)
            {
                // With High and a found focus of 2.5, this gives 3.2 − 2.5 = 0.7.
                thickness = GetCameraStageFocus(cameraName) - focus;
            }

            public void GetWaferEdgePatternPoint(out double point_x, out double point_y)
            {
                point_x = WaferEdgeInspectPos.WaferEdgeInspectPosX;
                point_y = WaferEdgeInspectPos.WaferEdgeInspectPosY;
            }

            public double GetCameraStageFocus(string cameraName)
            {
                // The comparison is exact and case-sensitive, so "Low", "high" and unknown names
                // all get 3.0.
                return cameraName == "High" ? 3.2 : 3.0;
            }

            public void GetImageSettingRoi(string cameraName, out int width, out int height)
            {
                // Every camera reports the same 1000 × 1000 region.
                width = 1000;
                height = 1000;
            }

            public bool GetIsNeedSaveAutoFocusIamge()
            {
                return false;
            }
        }

        private class HostCuttingData : CuttingDataBase
        {
            /// <summary>
            /// Read and Write do nothing, so cutting data is neither loaded nor saved.
            /// </summary>
            public override void Read()
            {
            }

            public override void Write()
            {
            }
        }
    }
}
