/*
 * Models the vehicle signals read from frames of the unit's signals file. SignalType_e names each
 * signal, and SignalState_e gives the states of on/off signals. Each concrete class fixes its
 * SignalType_e in its constructor and derives from StateSignal (an on/off state) or ValueSignal (a
 * number). Code that only needs a signal's type and frame can use ISignal, then cast to one of the
 * two bases to read the state or value.
 */
namespace IxteVos
{
    /// <summary>
    /// Vehicle signals of the unit's signals file; the second names are the ones the signal test
    /// of the vehicle selection uses for the same signals.
    /// </summary>
    public enum SignalType_e
    {
        /// <summary>
        /// Members without an explicit value count up from 0 in declaration order, so
        /// VEHICLE_SIGNAL_BRAKE is 0 and VEHICLE_SIGNAL_ACCELERATOR_PEDAL is 14. Inserting a member
        /// above another renumbers every member after it, aliases included.
        /// </summary>
        VEHICLE_SIGNAL_BRAKE,
        VEHICLE_SIGNAL_BRAKE_PRESSURE,
        VEHICLE_SIGNAL_LEFT_BLINK,
        VEHICLE_SIGNAL_RIGHT_BLINK,
        VEHICLE_SIGNAL_HIGH_BEAM,
        VEHICLE_SIGNAL_LOW_BEAM,
        VEHICLE_SIGNAL_WIPERS,
        VEHICLE_SIGNAL_WIPERS_SPEED,
        VEHICLE_SIGNAL_SPEED_KMPH,
        VEHICLE_SIGNAL_REVERSE_GEAR,
        VEHICLE_SIGNAL_WASHER_FRONT,
        VEHICLE_SIGNAL_WHEEL_ANGLE,
        VEHICLE_SIGNAL_YAW_RATE,
        VEHICLE_SIGNAL_CRUISE_CONTROL,
        VEHICLE_SIGNAL_ACCELERATOR_PEDAL,
        /// <summary>
        /// The aliases share their targets' values, so Brake == VEHICLE_SIGNAL_BRAKE holds.
        /// ToString on such a value is not guaranteed to return one name over the other, so compare
        /// values rather than names.
        /// </summary>
        Brake = VEHICLE_SIGNAL_BRAKE,
        Turn_Indicator_Left = VEHICLE_SIGNAL_LEFT_BLINK,
        Turn_Indicator_Right = VEHICLE_SIGNAL_RIGHT_BLINK,
        HighBeamOn = VEHICLE_SIGNAL_HIGH_BEAM,
        WipersOn = VEHICLE_SIGNAL_WIPERS,
        VehicleSpeed = VEHICLE_SIGNAL_SPEED_KMPH,
        ReverseGear = VEHICLE_SIGNAL_REVERSE_GEAR,
        CruiseControl = VEHICLE_SIGNAL_CRUISE_CONTROL,
        AcceleratorPedalPressed = VEHICLE_SIGNAL_ACCELERATOR_PEDAL
    }

    /// <summary>
    /// UNAVAILABLE is the file's "&lt;invalid&gt;"; Enabled is ON.
    /// </summary>
    public enum SignalState_e { UNAVAILABLE, ON, OFF, Enabled = ON }

    /// <summary>
    /// One signal read from a frame of the signals file.
    /// </summary>
    public interface ISignal
    {
        /// <summary>
        /// Lets code filter or group signals by type without knowing whether they are state or
        /// value signals.
        /// </summary>
        SignalType_e SignalType { get; }
        uint FrameIndex { get; }
    }

    /// <summary>
    /// An on/off signal.
    /// </summary>
    public abstract class StateSignal : ISignal
    {
        /// <summary>
        /// Protected, so a signal is built only through a subclass that supplies its own type.
        /// </summary>
        protected StateSignal(SignalType_e signalType, SignalState_e signalState, uint frameIndex)
        {
            SignalType = signalType;
            SignalState = signalState;
            FrameIndex = frameIndex;
        }

        /// <summary>
        /// The setters are private and set only in the constructor, so a signal does not change
        /// after it is built.
        /// </summary>
        public SignalType_e SignalType { get; private set; }
        public SignalState_e SignalState { get; private set; }
        public uint FrameIndex { get; private set; }
    }

    /// <summary>
    /// A numeric signal; double.MinValue when the file says "&lt;invalid&gt;".
    /// </summary>
    public abstract class ValueSignal : ISignal
    {
        /// <summary>
        /// Like StateSignal, but it holds a number; check for double.MinValue before computing with
        /// it.
        /// </summary>
        protected ValueSignal(SignalType_e signalType, double signalValue, uint frameIndex)
        {
            SignalType = signalType;
            SignalValue = signalValue;
            FrameIndex = frameIndex;
        }

        public SignalType_e SignalType { get; private set; }
        public double SignalValue { get; private set; }
        public uint FrameIndex { get; private set; }
    }

    /// <summary>
    /// Each subclass passes only the state and frame, so a SignalBrake always reports
    /// VEHICLE_SIGNAL_BRAKE.
    /// </summary>
    public class SignalBrake : StateSignal { public SignalBrake(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_BRAKE, state, frame) { } }
    public class SignalLeftBlink : StateSignal { public SignalLeftBlink(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_LEFT_BLINK, state, frame) { } }
    public class SignalRightBlink : StateSignal { public SignalRightBlink(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_RIGHT_BLINK, state, frame) { } }
    public class SignalHighBeam : StateSignal { public SignalHighBeam(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_HIGH_BEAM, state, frame) { } }
    public class SignalLowBeam : StateSignal { public SignalLowBeam(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_LOW_BEAM, state, frame) { } }
    public class SignalWipers : StateSignal { public SignalWipers(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_WIPERS, state, frame) { } }
    public class SignalReverseGear : StateSignal { public SignalReverseGear(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_REVERSE_GEAR, state, frame) { } }
    public class SignalWasherFront : StateSignal { public SignalWasherFront(SignalState_e state, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_WASHER_FRONT, state, frame) { } }
    /// <summary>
    /// These value subclasses likewise fix their type; SignalSpeed carries the km/h speed named by
    /// VEHICLE_SIGNAL_SPEED_KMPH.
    /// </summary>
    public class SignalBrakePressure : ValueSignal { public SignalBrakePressure(double value, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_BRAKE_PRESSURE, value, frame) { } }
    public class SignalWipersSpeed : ValueSignal { public SignalWipersSpeed(double value, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_WIPERS_SPEED, value, frame) { } }
    public class SignalSpeed : ValueSignal { public SignalSpeed(double value, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_SPEED_KMPH, value, frame) { } }
    public class SignalWheelAngle : ValueSignal { public SignalWheelAngle(double value, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_WHEEL_ANGLE, value, frame) { } }
    public class SignalYawRate : ValueSignal { public SignalYawRate(double value, uint frame) : base(SignalType_e.VEHICLE_SIGNAL_YAW_RATE, value, frame) { } }
}
