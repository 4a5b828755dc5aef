/*
 * A bindable view model that holds the project's hardware device list, the selected device, four
 * motion axes, a shape collection and a camera-switch flag, and raises a property-change
 * notification for each. Setting SelectedIndex passes the matching list entry to the
 * SelectedHardwareDevice setter. When both the old and the new device have a camera, that setter
 * publishes a camera-selected-changed event with the old and new camera ids through the IoC event
 * aggregator. Re-selecting the same device instance also sets the CuttingDataManager
 * CameraChangedMove flag back to true. The list, axis and shape setters skip the notification when
 * the reference is unchanged; SelectedIndex, SelectedHardwareDevice and CameraSwitchEnable notify
 * on every set.
 */
using MwFramework.Controls.UIControl.ViewModel;
using MwFramework.Device.Motion;
using Stylet;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Zallavo.SemiFramework.DefaultConfig
{
    /// <summary>
    /// 项目中需要加载设备集合
    /// 注：需要界面引用该nuget包，方便后面界面调用
    /// </summary>
    public class CameraAxisDevices : ViewModelBase
    {
        private List<HardwareDevice> _hardwareDeviceList = new List<HardwareDevice>();
        /// <summary>
        /// Starts as a fresh HardwareDevice rather than null. Whether the first real selection
        /// publishes an event depends on whether this placeholder already has a Camera.
        /// </summary>
        private HardwareDevice _selectedHardwareDevice = new HardwareDevice();
        private IAxis _axisX;
        private IAxis _axisY;
        private IAxis _axisZ;
        private IAxis _axisTurn;
        private ObservableCollection<object> _shapes = new ObservableCollection<object>();
        /// <summary>
        /// Starts at 0, so the -1 branch in GlobalDevice.InitialDevice runs only if a caller has
        /// set -1 first.
        /// </summary>
        private int _selectedIndex = 0;
        private bool _cameraSwitchEnable = true;

        /// <summary>
        /// 相机集合
        /// </summary>
        public List<HardwareDevice> HardwareDeviceList
        {
            get => _hardwareDeviceList;
            set
            {
                // This is a reference comparison. Assigning a new list with the same items still
                // notifies, while adding or removing items in the existing List raises nothing.
                if (_hardwareDeviceList != value)
                {
                    _hardwareDeviceList = value;
                    RaisePropertyChanged("HardwareDeviceList");
                }
            }
        }

        /// <summary>
        /// 当前选择的相机
        /// </summary>
        public HardwareDevice SelectedHardwareDevice
        {
            get => _selectedHardwareDevice;
            set
            {
                // The event and flag logic runs only when the old and new devices are both
                // non-null and both carry a Camera; otherwise the value is stored silently apart
                // from the property notification.
                if (null != _selectedHardwareDevice && null != _selectedHardwareDevice.Camera 
                    && null != value && null != value.Camera)
                {
                    // 重置标志位，让其可以机械移动和直接点击大视野
                    if (_selectedHardwareDevice == value)
                    {
                        if (!Data.CuttingDataManager.CameraChangedMove)
                        {
                            Data.CuttingDataManager.CameraChangedMove = true;
                        }
                    }

                    // The event is published on every guarded assignment, including re-selection
                    // of the same device, in which case the old and new ids are equal.
                    IEventAggregator aggregator = IoC.Get<IEventAggregator>();
                    if (aggregator != null)
                    {
                        aggregator.Publish(new Event.CameraSelectedChangedEvent(_selectedHardwareDevice.Camera.Id,value.Camera.Id));
                    }
                    
                }
                // The new value is stored and announced even when it is null or has no Camera;
                // only the event is skipped in that case.
                _selectedHardwareDevice = value;
                RaisePropertyChanged("SelectedHardwareDevice");
            }
        }

        /// <summary>
        /// X轴
        /// </summary>
        public IAxis AxisX
        {
            get => _axisX;
            set
            {
                if (_axisX != value)
                {
                    _axisX = value;
                    RaisePropertyChanged("AxisX");
                }
            }
        }

        /// <summary>
        /// Y轴
        /// </summary>
        public IAxis AxisY
        {
            get => _axisY;
            set
            {
                if (_axisY != value)
                {
                    _axisY = value;
                    RaisePropertyChanged("AxisY");
                }
            }
        }

        /// <summary>
        /// Z轴
        /// </summary>
        public IAxis AxisZ
        {
            get => _axisZ;
            set
            {
                if (_axisZ != value)
                {
                    _axisZ = value;
                    RaisePropertyChanged("AxisZ");
                }
            }
        }

        /// <summary>
        /// AxisTurn轴
        /// </summary>
        public IAxis AxisTurn
        {
            get => _axisTurn;
            set
            {
                if (_axisTurn != value)
                {
                    _axisTurn = value;
                    RaisePropertyChanged("AxisTurn");
                }
            }
        }

        /// <summary>
        /// ROI
        /// </summary>
        public ObservableCollection<object> Shapes
        {
            get => _shapes;
            set
            {
                if (_shapes != value)
                {
                    _shapes = value;
                    RaisePropertyChanged("Shapes");
                }
            }
        }

        /// <summary>
        /// 当前选中项
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // The index is stored before the range check. For example, with 3 devices, setting
                // 5 or -1 keeps that value, leaves SelectedHardwareDevice unchanged and still
                // notifies.
                _selectedIndex = value;

                if (null != HardwareDeviceList && HardwareDeviceList.Count > 0)
                {
                    if (_selectedIndex >= 0 && _selectedIndex < HardwareDeviceList.Count)
                    {
                        // This goes through the property setter, so the event and the re-selection
                        // flag logic apply here too.
                        SelectedHardwareDevice = HardwareDeviceList[_selectedIndex];
                    }
                }

                RaisePropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// 是否允许切换相机
        /// </summary>
        public bool CameraSwitchEnable
        {
            get => _cameraSwitchEnable;
            set
            {
                // There is no equality check, so assigning the current value still raises a
                // notification.
                _cameraSwitchEnable = value;
                RaisePropertyChanged("CameraSwitchEnable");
            }
        }
    }
}
