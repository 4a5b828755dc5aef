// Stand-in for MwFramework.Device, the maker's device layer: a simulated camera, a simulated axis
// in place of the motion card, the camera image and the recipe parameter list.
using System.Collections.Generic;

namespace MwFramework.Device
{
    /// <summary>
    /// Simulated camera: it reports the exposure and gain limits it was created with.
    /// </summary>
    public class MwCamera
    {
        private readonly double _minExposure;
        private readonly double _maxExposure;
        private readonly double _minGain;
        private readonly double _maxGain;

        public MwCamera(string id, double minExposure = 0, double maxExposure = 0, double minGain = 0, double maxGain = 0)
        {
            Id = id;
            _minExposure = minExposure;
            _maxExposure = maxExposure;
            _minGain = minGain;
            _maxGain = maxGain;
        }

        public string Id { get; }

        public void GetSupportExposureTime(ref double max, ref double min)
        {
            max = _maxExposure;
            min = _minExposure;
        }

        public void GetSupportGain(ref double max, ref double min)
        {
            max = _maxGain;
            min = _minGain;
        }
    }
}

namespace MwFramework.Device.Motion
{
    public interface IAxis
    {
        void SetVelocity(double velocity);
        void SetAcceleration(double acceleration);
        void SetDeceleration(double deceleration);
        void SetJerk(double jerk);
        double GetCmdPosition();
        void WaitPosition(int timeout);
    }

    /// <summary>
    /// Simulated axis: keeps the profile set on it and a commanded position; it is always in
    /// position, so a wait returns at once.
    /// </summary>
    public class SimulatedAxis : IAxis
    {
        public double Velocity { get; private set; }
        public double Acceleration { get; private set; }
        public double Deceleration { get; private set; }
        public double Jerk { get; private set; }
        public double CmdPosition { get; set; }

        public void SetVelocity(double velocity) { Velocity = velocity; }
        public void SetAcceleration(double acceleration) { Acceleration = acceleration; }
        public void SetDeceleration(double deceleration) { Deceleration = deceleration; }
        public void SetJerk(double jerk) { Jerk = jerk; }
        public double GetCmdPosition() { return CmdPosition; }
        public void WaitPosition(int timeout) { }
    }

    public class HardwareDevice
    {
        public MwCamera Camera { get; set; }
    }
}

namespace MwFramework.Device.Model
{
    /// <summary>
    /// One 8-bit grey image, rows of Width bytes.
    /// </summary>
    public class CameraData
    {
        public byte[] BufferData { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

namespace MwFramework.Device.Interface
{
    public class RecipeParameter
    {
        public string Dir { get; set; }
    }

    public interface IParamList
    {
        List<RecipeParameter> RecipeParameters { get; }
        T GetParameter<T>();
    }
}
