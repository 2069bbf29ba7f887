// Stand-in for the TV's rotation sensors (Tizen.TV.System.DisplayRotator, Tizen.Sensor.AutoRotationSensor): a
// device that rotates its screen is not here. Support and the current orientation come from the device file's
// "rotation" section ("displayRotator", "orientation"); no rotation event is raised.
using System;
using Platform;

namespace Tizen.TV.System.DisplayRotator
{
    public enum DisplayRotatorStatus
    {
        RotationFailed,
        RotationRequest,
        RotationReady,
        RotationDone,
        Succeed = RotationDone,
    }

    public enum DisplayRotatorOrientation
    {
        Unknown,
        Landscape,
        Portrait,
        LandscapeFlipped,
        PortraitFlipped,
        PortraitNormal = Portrait,
        PortraitReverse = PortraitFlipped,
    }

    public partial class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        public float Angle { get; set; }

        public DisplayRotatorStatus Status { get; set; }

        public DisplayRotatorOrientation Orientation { get; set; }
    }

    public partial class DisplayRotator
    {
        public static bool IsSupported => (bool?)Host.Section("rotation")["displayRotator"] ?? false;

        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated;

        public DisplayRotatorStatus Status { get; } = DisplayRotatorStatus.RotationDone;

        public DisplayRotatorOrientation Orientation =>
            Enum.TryParse((string)Host.Section("rotation")["orientation"], out DisplayRotatorOrientation o) ? o : DisplayRotatorOrientation.Landscape;
    }
}

namespace Tizen.Sensor
{
    public enum AutoRotationState
    {
        Degree_0 = 1,
        Degree_90,
        Degree_180,
        Degree_270,
    }

    public enum SensorDataAccuracy
    {
        Undefined,
        Bad,
        Normal,
        Good,
        VeryGood,
    }

    public partial class AutoRotationSensorDataUpdatedEventArgs : EventArgs
    {
        public AutoRotationState Rotation { get; set; }

        public SensorDataAccuracy Accuracy { get; set; }
    }

    public partial class AutoRotationSensor
    {
        public static bool IsSupported => (bool?)Host.Section("rotation")["sensor"] ?? false;

        public event EventHandler<AutoRotationSensorDataUpdatedEventArgs> DataUpdated;

        /// <summary>
        /// Rotation is fixed at Degree_0 here, while Tizen's AutoRotationSensor reports the
        /// rotation last read from the sensor.
        /// </summary>
        public AutoRotationState Rotation { get; } = AutoRotationState.Degree_0;

        public void Start() { }
    }
}
