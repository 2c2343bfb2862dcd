/*
 * Checks MT_SeeQAttach's signal and log streams against the unit files laid out through
 * UnitFixture. The constructor writes a minimal app.txt and signals file. Each test rewrites the
 * files it needs and attaches with a callback that stores what arrives and sets a
 * ManualResetEventSlim. It then waits up to five seconds, detaches and checks the stored values.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using IxteVos;
using TAPILAN;
using TAPILAN.Structs;
using Xunit;

namespace ClientApps.Tests
{
    [Collection("Unit")]
    public class IxteVosStreamTests
    {
        /// <summary>
        /// Built over the TAPILAN_Wrapper singleton, which is why these tests share the "Unit"
        /// collection.
        /// </summary>
        private readonly MT_SeeQAttach _attach = new MT_SeeQAttach(TAPILAN_Wrapper.Instance);

        public IxteVosStreamTests()
        {
            UnitFixture.Write("app.txt", "AWS2 :");
            UnitFixture.Write("online/dev/car/signals.pgm", "P2");
        }

        [Fact]
        public void SignalsOfAFrameArriveTyped()
        {
            // Values in angle brackets are states: <on> reads as ON, <invalid> reads as
            // UNAVAILABLE, and <intermittent> wipers read as ON. A numeric signal marked <invalid>
            // reads as double.MinValue. frameID 7 is given to every signal's FrameIndex.
            UnitFixture.Write("online/dev/car/signals.pgm", "#frameID = 7\n#brakePedal = <on>\n#leftBlink = <invalid>\n#wipers = <intermittent>\n#speed = 42.5\n#yawDegPerSec = <invalid>\n");
            Dictionary<SignalType_e, ISignal> signals = null;
            var received = new ManualResetEventSlim();

            // The callback runs off the test thread. It hands the dictionary over through the
            // captured variable and wakes the waiting test.
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _attach.AttachToSignals(s => { signals = s; received.Set(); }));
            Assert.True(received.Wait(5000));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _attach.Detach());

            Assert.Equal(SignalState_e.ON, ((SignalBrake)signals[SignalType_e.VEHICLE_SIGNAL_BRAKE]).SignalState);
            Assert.Equal(SignalState_e.UNAVAILABLE, ((SignalLeftBlink)signals[SignalType_e.Turn_Indicator_Left]).SignalState);
            Assert.Equal(SignalState_e.ON, ((SignalWipers)signals[SignalType_e.WipersOn]).SignalState);
            Assert.Equal(42.5, ((SignalSpeed)signals[SignalType_e.VEHICLE_SIGNAL_SPEED_KMPH]).SignalValue);
            Assert.Equal(double.MinValue, ((SignalYawRate)signals[SignalType_e.VEHICLE_SIGNAL_YAW_RATE]).SignalValue);
            Assert.All(signals.Values, s => Assert.Equal(7u, s.FrameIndex));
        }

        [Fact]
        public void LogStreamTurnsTheApplicationsLogOnAndDeliversTheLog()
        {
            // The GSM log is a single line, which every delivery must repeat in full.
            UnitFixture.Write("online/dev/log/GSM", "+CSQ: 17,0\n");
            var logs = new List<string>();
            var received = new ManualResetEventSlim();

            Assert.Equal(TAPI_result_e.e_RESULT_OK, _attach.AttachToLog(files =>
            {
                lock (logs) logs.Add(Encoding.ASCII.GetString(files["/dev/log/GSM"]));
                // Waiting for two deliveries shows the log is sent more than once while attached.
                if (logs.Count >= 2) received.Set();
            }, new List<string> { "/dev/log/GSM" }));
            Assert.True(received.Wait(5000));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _attach.Detach());

            // Attaching appends " AMSWLog: enabled=true" to app.txt, which turns the application's
            // log on.
            Assert.Equal("AWS2 : AMSWLog: enabled=true", File.ReadAllText(Path.Combine(UnitFixture.Folder, "app.txt")));
            Assert.All(logs, l => Assert.Equal("+CSQ: 17,0\n", l));
        }
    }
}
