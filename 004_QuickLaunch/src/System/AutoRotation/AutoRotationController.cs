/*
 * Tracks the screen orientation as Landscape or Portrait and raises OnChangeRotationState when it
 * changes. Initialize picks one source: DisplayRotator when supported, otherwise
 * AutoRotationSensor. The display rotator handler works as a small state machine: while
 * Orientation is Unknown it compares the live angle with the angle captured at the first such
 * event, and either marks the rotation as in progress or predicts the next state. Once the
 * orientation is known again, it resets that tracking and handles failed or abnormal rotations.
 * The sensor path and the mid-rotation prediction raise the event only while initialized.
 */
using System;
using Tizen.Sensor;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.DisplayRotator;

namespace QuickLaunch.System.AutoRotation
{
    public enum RotationState
    {
        Invalid = 0,
        Landscape = 1,
        Portrait = 2
    }

    internal class AutoRotationController : Singleton<AutoRotationController>
    {
        public delegate void ChangeRotationState(RotationState CurrentStateSensorAPI);
        public event ChangeRotationState OnChangeRotationState;

        /// <summary>
        /// Last state reported or predicted, returned by GetRotationState when the live orientation
        /// cannot be mapped.
        /// </summary>
        RotationState currentRotationState;
        /// <summary>
        /// State captured when a prediction is made, kept so the settle step can compare against
        /// it; Invalid means no prediction is pending.
        /// </summary>
        RotationState startRotationState;

        AutoRotationSensor sensor;

        // For API Version >= 3.0
        DisplayRotator displayRotator;

        bool initialized;
        /// <summary>
        /// Angle captured at the first Unknown-orientation event of a rotation, with 0 meaning none
        /// captured. A real starting angle of 0 is therefore captured again on each later event.
        /// </summary>
        int initRotateAngle;

        bool IsInitialized
        {
            set
            {
                initialized = value;
            }
            get
            {
                Log.E($"Initialized:{initialized} CurrentState:{currentRotationState}");
                return initialized;
            }
        }

        /// <summary>
        /// True between an angle difference in the 28 to 34 band and the next known orientation.
        /// </summary>
        public bool RotatingState { get; private set; }
        /// <summary>
        /// Set when an event arrives with a status at or below RotationFailed, and cleared once a
        /// known orientation settles.
        /// </summary>
        public bool RotateAbnormalState { get; set; }

        public void Initialize()
        {
            Log.E("Initialize");

            bool displayRotatorSupport = DisplayRotator.IsSupported;
            Log.E($"displayRotatorSupport {displayRotatorSupport}");

            if(displayRotatorSupport)
            {
                displayRotator = new DisplayRotator();
                displayRotator.DataUpdated += DisplayRotator_DataUpdated;
                Log.E($"displayRotator.Orientation: {displayRotator.Status}");
            }
            else
            {
                // unlikely the device doesn't support both of two features.
                bool sensorSupport = AutoRotationSensor.IsSupported;
                Log.E($"sensorSupport {sensorSupport}");

                if(sensorSupport)
                {
                    sensor = new AutoRotationSensor();
                    sensor.Start();

                    sensor.DataUpdated += Sensor_DataUpdated;
                }
            }

            // Read after the source is set up; with neither source supported this gives Invalid.
            currentRotationState = GetRotationState();

            initialized = true;
            RotateAbnormalState = false;
            startRotationState = RotationState.Invalid;
        }

        /// <summary>
        /// Handlers are detached but the displayRotator and sensor references stay, so
        /// GetRotationState still reads the old source after Terminate.
        /// </summary>
        public void Terminate()
        {
            Log.E("Terminate");

            // Deprecated
            if(displayRotator != null)
            {
                displayRotator.DataUpdated -= DisplayRotator_DataUpdated;
            }

            if(sensor != null)
            {
                sensor.DataUpdated -= Sensor_DataUpdated;
            }

            initialized = false;
        }

        void OnRotation()
        {
            OnChangeRotationState?.Invoke(currentRotationState);
        }

        // For API Version >= 3.0
        // Display Rotator Event Handler
        void DisplayRotator_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            Log.E($"{e.Angle} / {e.Status}");

            // Status values at or below RotationFailed in enum order mark the rotation as
            // abnormal.
            if(e.Status <= DisplayRotatorStatus.RotationFailed)
                RotateAbnormalState = true;

            // Unknown orientation means the display is between orientations; only this branch
            // predicts a new state.
            if(e.Orientation == DisplayRotatorOrientation.Unknown)
            {
                // An abnormal rotation is left untouched until a known orientation arrives.
                if(RotateAbnormalState)
                    return;

                if(0 == initRotateAngle)
                    initRotateAngle = (int)e.Angle;

                // For example, a captured angle of 10 and a current angle of 60 give 50, which
                // falls in the 46 to 54 band and triggers a prediction. A current angle of 40
                // gives 30, which only sets RotatingState. Differences outside both bands do
                // nothing.
                int angle = Math.Abs(initRotateAngle - (int)e.Angle);
                if(28 < angle && angle < 34)
                {
                    Log.E($"{angle}");
                    RotatingState = true;
                    return;
                }
                else if(46 < angle && angle < 54)
                {
                    Log.E($"{angle}");

                    // startRotationState is recorded before the status check, so it is set even
                    // when an unexpected status leads to the early return below.
                    startRotationState = currentRotationState;

                    // The two statuses map the same angle ranges the opposite way: an angle of 45
                    // gives Portrait under RotationRequest but Landscape under RotationReady.
                    if(e.Status == DisplayRotatorStatus.RotationRequest)    // Prediction
                    {
                        if((0 < e.Angle && e.Angle < 90 || 180 < e.Angle && e.Angle < 270))             // ex) 270~0
                        {
                            Log.E("portrait");
                            currentRotationState = RotationState.Portrait;
                        }
                        else
                        {
                            Log.E("landscape");
                            currentRotationState = RotationState.Landscape;
                        }
                    }
                    else if(e.Status == DisplayRotatorStatus.RotationReady) // Angle Notify
                    {
                        if((0 < e.Angle && e.Angle < 90 || 180 < e.Angle && e.Angle < 270))
                        {
                            Log.E("landscape");
                            currentRotationState = RotationState.Landscape;
                        }
                        else
                        {
                            Log.E("portrait");
                            currentRotationState = RotationState.Portrait;
                        }
                    }
                    else                                                                            // Invalid Request
                    {
                        return;
                    }

                    // When not initialized, only currentRotationState changes and no event is
                    // raised.
                    if(IsInitialized)
                    {
                        OnRotation();
                        return;
                    }
                    // IsInitialized == false
                    // Update CurrentRotationState Only
                }
            }
            else if(e.Orientation != DisplayRotatorOrientation.Unknown)
            {
                // Checks the rotator's current Status rather than e.Status. On failure it resets
                // all tracking, re-reads the orientation and raises the event without checking
                // IsInitialized.
                if(displayRotator.Status == DisplayRotatorStatus.RotationFailed)
                {
                    initRotateAngle = 0;
                    RotatingState = false;
                    RotateAbnormalState = false;
                    startRotationState = RotationState.Invalid;
                    currentRotationState = GetRotationState();
                    OnRotation();
                    return;
                }

                initRotateAngle = 0;
                RotatingState = false;

                // An abnormal rotation raises the event only if a prediction was recorded and it
                // differs from the state at prediction time. The state is then taken from
                // e.Orientation.
                if(RotateAbnormalState)
                {
                    Log.E($"startRotationState : {startRotationState}");

                    if(startRotationState != RotationState.Invalid && startRotationState != currentRotationState)
                    {
                        if(e.Orientation == DisplayRotatorOrientation.Landscape || e.Orientation == DisplayRotatorOrientation.LandscapeFlipped)
                            currentRotationState = RotationState.Landscape;
                        else if(e.Orientation == DisplayRotatorOrientation.Portrait || e.Orientation == DisplayRotatorOrientation.PortraitFlipped)
                            currentRotationState = RotationState.Portrait;

                        RotateAbnormalState = false;
                        OnRotation();
                        return;
                    }
                    else
                    {
                        RotateAbnormalState = false;
                    }
                }

                startRotationState = RotationState.Invalid;
            }
        }

        // Deprecated
        // For API Version <= 2.3
        // Sensor API Event Handler
        void Sensor_DataUpdated(object sender, AutoRotationSensorDataUpdatedEventArgs e)
        {
            Log.E(e.Accuracy.ToString() + " " + e.Rotation.ToString() + " " + currentRotationState + " " + CurrentStateSensorAPI);

            // When initialized, the event fires on every sensor update, even if the state has not
            // changed.
            if(IsInitialized)
            {
                currentRotationState = CurrentStateSensorAPI;
                OnRotation();
            }
        }

        // For API Version <= 2.3
        // Sensor API Handling
        // Deprecated
        RotationState CurrentStateSensorAPI
        {
            get
            {
                // A missing sensor defaults to Landscape here, whereas GetRotationState returns
                // Invalid in that case.
                if(sensor == null)
                {
                    Log.E("sensor null");
                    return RotationState.Landscape;
                }

                var status = sensor.Rotation;
                Log.E($"status {status}");
                // Any value other than Degree_0 or Degree_180 maps to Portrait.
                if(status == AutoRotationState.Degree_0 || status == AutoRotationState.Degree_180)
                    return RotationState.Landscape;
                else
                    return RotationState.Portrait;
            }
        }

        public RotationState GetRotationState()
        {
            if(displayRotator != null)
            {
                // The live orientation is read unless both RotatingState and RotateAbnormalState
                // are true. An orientation outside the four known values, such as Unknown, falls
                // through to the cached state.
                if(!RotatingState || !RotateAbnormalState)
                {
                    Log.E($"displayRotator.Orientation: {displayRotator.Status}");
                    Log.E($"displayRotator.Orientation: {displayRotator.Orientation}");

                    if(displayRotator.Orientation == DisplayRotatorOrientation.Landscape || displayRotator.Orientation == DisplayRotatorOrientation.LandscapeFlipped)
                        return RotationState.Landscape;
                    else if(displayRotator.Orientation == DisplayRotatorOrientation.Portrait || displayRotator.Orientation == DisplayRotatorOrientation.PortraitFlipped)
                        return RotationState.Portrait;
                }
                Log.E($"currentRotationState: {currentRotationState}");
                return currentRotationState;
            }
            else if(sensor != null)
            {
                Log.E($"sensor.Rotation: {sensor.Rotation}");
                if(sensor.Rotation == AutoRotationState.Degree_90 || sensor.Rotation == AutoRotationState.Degree_270)             // Portrait vs. Landscape
                    return RotationState.Portrait;
                else if(sensor.Rotation == AutoRotationState.Degree_0 || sensor.Rotation == AutoRotationState.Degree_180)
                    return RotationState.Landscape;
            }

            // Also returned when the sensor reports a rotation value outside the four degree
            // values.
            return RotationState.Invalid;
        }
    }
}
