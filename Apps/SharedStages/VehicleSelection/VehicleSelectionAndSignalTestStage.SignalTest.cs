using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Apps.UserControls;
using AlvoMex;
using IxteVos;

namespace Apps.SharedStages.VehicleSelection
{
    /// <summary>
    /// The signal test: after a burn (or a test reset) the stage is attached to the unit's signals, and each signal the
    /// vehicle now feeds must be seen on (speed above 0) once. A signal the unit reports unavailable is marked failed
    /// until it is seen on. Next is allowed when every tested signal has passed. Signals whose source is Disabled
    /// (brake, high beam, wipers, reverse) are not tested; cruise control and the accelerator pedal, which the unit does
    /// not report, neither.
    /// </summary>
    public partial class VehicleSelectionAndSignalTestStage
    {
        /// <summary>
        /// Called by the attach session, off the UI thread, with the signals of each frame.
        /// </summary>
        private void GetSignals(Dictionary<SignalType_e, ISignal> dictionarySignals)
        {
            Dispatcher.BeginInvoke(new Action(() => ShowSignals(dictionarySignals)));
        }

        private void ShowSignals(Dictionary<SignalType_e, ISignal> signals)
        {
            // Frames queued before a detach change nothing.
            if (!_mtSeeQAttach.IsAttached)
                return;

            if (_signalTestStarted == null)
                StartSignalTest();

            if (signals.TryGetValue(SignalType_e.VehicleSpeed, out ISignal speed))
            {
                double value = ((ValueSignal)speed).SignalValue;
                bool valid = value != double.MinValue;
                _vehicleSelection.testSpeed.textSignal.Content = valid ? Math.Round(value).ToString() : "-";
                _speedTestResult = TestResult(_vehicleSelection.testSpeed, _speedTestResult, valid && value > 0, valid);
            }

            _leftBlinkTestResult = TestState(signals, SignalType_e.Turn_Indicator_Left, _vehicleSelection.testLeftBlinker, _leftBlinkTestResult);
            _rightBlinkTestResult = TestState(signals, SignalType_e.Turn_Indicator_Right, _vehicleSelection.testRightBlinker, _rightBlinkTestResult);
            if (!_brakeDisabled)
                _brakeTestResult = TestState(signals, SignalType_e.Brake, _vehicleSelection.testBrake, _brakeTestResult);
            if (!_highBeamDisabled)
                _highBeamTestResult = TestState(signals, SignalType_e.HighBeamOn, _vehicleSelection.testHighBeam, _highBeamTestResult);
            if (!_wipersDisabled)
                _wipersTestResult = TestState(signals, SignalType_e.WipersOn, _vehicleSelection.testWipers, _wipersTestResult);
            if (!_reverseDisabled)
                _reverseTestResult = TestState(signals, SignalType_e.ReverseGear, _vehicleSelection.testReverse, _reverseTestResult);

            IsNextValidated = _speedTestResult == true && _leftBlinkTestResult == true && _rightBlinkTestResult == true
                && (_brakeDisabled || _brakeTestResult == true) && (_highBeamDisabled || _highBeamTestResult == true)
                && (_wipersDisabled || _wipersTestResult == true) && (_reverseDisabled || _reverseTestResult == true);
        }

        /// <summary>
        /// First frame after the burn or a reset: every result is cleared and the test is shown.
        /// </summary>
        private void StartSignalTest()
        {
            _signalTestStarted = true;
            _testStartDateTime = DateTime.Now;

            _speedTestResult = _leftBlinkTestResult = _rightBlinkTestResult = _brakeTestResult = _highBeamTestResult = _wipersTestResult = _reverseTestResult = null;
            _brakeDisabled = IsSignalDisabled(SignalType_e.Brake);
            _highBeamDisabled = IsSignalDisabled(SignalType_e.HighBeamOn);
            _wipersDisabled = IsSignalDisabled(SignalType_e.WipersOn);
            _reverseDisabled = IsSignalDisabled(SignalType_e.ReverseGear);

            foreach (UC_SignalTestUI test in new[] { _vehicleSelection.testSpeed, _vehicleSelection.testLeftBlinker, _vehicleSelection.testRightBlinker,
                _vehicleSelection.testBrake, _vehicleSelection.testHighBeam, _vehicleSelection.testWipers, _vehicleSelection.testReverse })
            {
                test.imageSignal.Opacity = 0.3;
                test.imagePassedFailed.Source = null;
            }
            _vehicleSelection.testSpeed.textSignal.Content = "0";
            _vehicleSelection.containerSignalTest.Visibility = Visibility.Visible;
        }

        private bool IsSignalDisabled(SignalType_e signalType)
        {
            return _selectedProfile.Signals.First(x => x.SignalType == signalType).SelectedSource == SignalSource_e.Disabled;
        }

        private bool? TestState(Dictionary<SignalType_e, ISignal> signals, SignalType_e signalType, UC_SignalTestUI test, bool? result)
        {
            if (!signals.TryGetValue(signalType, out ISignal signal))
                return result;

            SignalState_e state = ((StateSignal)signal).SignalState;
            test.imageSignal.Opacity = IsSignalOn(state) ? 1 : 0.3;
            return TestResult(test, result, IsSignalOn(state), state != SignalState_e.UNAVAILABLE);
        }

        /// <summary>
        /// Passed once seen on; failed while unavailable and not yet passed.
        /// </summary>
        private bool? TestResult(UC_SignalTestUI test, bool? result, bool isOn, bool isAvailable)
        {
            bool? newResult = result == true || isOn ? true : isAvailable ? result : false;
            if (newResult != result)
            {
                test.imagePassedFailed.Source = newResult == null ? null : new BitmapImage(new Uri(newResult == true ? _testPassedImage : _testFailedImage));
            }
            return newResult;
        }
    }
}
