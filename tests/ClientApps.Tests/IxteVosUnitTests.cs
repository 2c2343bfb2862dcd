/*
 * Tests the IxteVos layer over TAPILAN_Wrapper against a unit simulated from files under
 * UnitFixture.Folder. It covers connecting, switching the application, writing virtual and regular
 * files to the unit, reading them back, and AlfHandler's key mapping. The constructor runs before
 * each test and lays the serial, application and online files. The switch delay is set on the
 * shared MT_FfsIo singleton.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using IxteVos;
using TAPILAN;
using TAPILAN.Structs;
using Xunit;

namespace ClientApps.Tests
{
    [Collection("Unit")]
    public class IxteVosUnitTests
    {
        /// <summary>
        /// The unit's serial as laid in SN.txt; WriteFiles needs it to match, and
        /// "0000000000000000" gives SERIAL_NUMBER_CHANGED.
        /// </summary>
        private const string Serial = "2321ABC0102123456";

        public IxteVosUnitTests()
        {
            // GetSerialNumber takes the text after "SN: ", so this gives back Serial exactly.
            UnitFixture.Write("ffs/OTP/SN.txt", "SN: " + Serial + "\n");
            UnitFixture.Write("app.txt", "AWS2 :");
            // A file in the online folder lets WriteFiles confirm an application switch;
            // IgnoreSwitchAppVerifiesWithoutSwitching deletes the folder, and this line lays it
            // again for the next test.
            UnitFixture.Write("online/dev/car/signals.pgm", "P2");
            // Set on the singleton, so it stays zero for every later test in the collection.
            MT_FfsIo.Instance.SwitchDelay = 0;
        }

        /// <summary>
        /// Names are relative to the unit's ffs folder, so "mnt/camera.conf" reads
        /// Folder/ffs/mnt/camera.conf.
        /// </summary>
        private static string UnitFile(string name) => File.ReadAllText(Path.Combine(UnitFixture.Folder, "ffs", name));

        [Fact]
        public void ConnectReachesTheRunningUnitAndReadsItsIdentity()
        {
            // The MEST entry of GetVersions comes from version.txt.
            UnitFixture.Write("version.txt", "5.1.0");
            var connection = new MT_SeeQConnection(TAPILAN_Wrapper.Instance);
            var versions = new Dictionary<VersionType_e, string>();
            string sn = null;

            Assert.Equal(TAPI_result_e.e_RESULT_OK, connection.Connect());
            Assert.Equal(TAPI_result_e.e_RESULT_OK, connection.GetVersions(ref versions));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, connection.GetSerialNumber(ref sn));
            Assert.Equal("5.1.0", versions[VersionType_e.MEST]);
            Assert.Equal(Serial, sn);
        }

        [Fact]
        public void SwitchApplicationIsConfirmedByPs()
        {
            var command = new MT_EyeSphereCommand(TAPILAN_Wrapper.Instance);
            string ps = null;

            // Success is checked twice: SwitchApplication's result, then ps reporting the same
            // name.
            Assert.Equal(TAPI_result_e.e_RESULT_OK, command.SwitchApplication("AWS2 TAC"));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, command.ps(ref ps));
            Assert.Equal("AWS2 TAC", ps);
        }

        [Fact]
        public void WriteFilesWritesSwitchesAndVerifiesInTheInvariantCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // de-DE formats 1.25 as "1,25", so the file written below proves that values are
            // formatted in the invariant culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var camera = new VirtualFile("camera.conf");
                camera.SetValue("main", "cameraHeight", 1.25);
                var pcw = new RegularFile("etc/pcw.conf", "[alerts]\nyellow = 12\n");
                // After WriteFiles, the dictionary's values hold one result per file, checked
                // below.
                var files = MT_FfsIo.Instance.GetFilesAsDictionary(new List<FFSFile> { camera, pcw });

                Assert.Equal(WriteFiles_Result_e.OK, MT_FfsIo.Instance.WriteFiles(ref files, Serial));

                Assert.All(files.Values, r => Assert.Equal(TAPI_result_e.e_RESULT_OK, r));
                // A virtual file is written under mnt as one "file::section::key = value" line; a
                // regular file keeps its own path and text.
                Assert.Equal("camera.conf::main::cameraHeight = 1.25\n", UnitFile("mnt/camera.conf"));
                Assert.Equal("[alerts]\nyellow = 12\n", UnitFile("etc/pcw.conf"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WriteFilesRefusesAnotherUnitAndConflictingFiles()
        {
            var vehicle = new VirtualFile("vehicle.conf");
            vehicle.SetValue("main", "width", 250);
            var files = MT_FfsIo.Instance.GetFilesAsDictionary(new List<FFSFile> { vehicle });

            // With a wrong serial nothing is written, as the next line checks.
            Assert.Equal(WriteFiles_Result_e.SERIAL_NUMBER_CHANGED, MT_FfsIo.Instance.WriteFiles(ref files, "0000000000000000"));
            Assert.False(File.Exists(Path.Combine(UnitFixture.Folder, "ffs", "mnt/vehicle.conf")));

            var other = new VirtualFile("vehicle.conf");
            other.SetValue("main", "width", 260);
            // Two virtual files of the same name with different values conflict.
            files = MT_FfsIo.Instance.GetFilesAsDictionary(new List<FFSFile> { vehicle, other });
            Assert.Equal(WriteFiles_Result_e.CONFLICT_ERROR, MT_FfsIo.Instance.WriteFiles(ref files, Serial));

            // A virtual and a regular file that share the name vehicle.conf conflict too, though
            // one lands in mnt and the other in etc.
            files = MT_FfsIo.Instance.GetFilesAsDictionary(new List<FFSFile> { vehicle, new RegularFile("etc/vehicle.conf", "x = 1\n") });
            Assert.Equal(WriteFiles_Result_e.CONFLICT_ERROR, MT_FfsIo.Instance.WriteFiles(ref files, Serial));
        }

        [Fact]
        public void IgnoreSwitchAppVerifiesWithoutSwitching()
        {
            // Without the online folder a switch could never be confirmed.
            Directory.Delete(Path.Combine(UnitFixture.Folder, "online"), true);
            var lens = new VirtualFile("lens.conf");
            lens.SetValue("main", "depth", 3);
            var files = MT_FfsIo.Instance.GetFilesAsDictionary(new List<FFSFile> { lens });

            // IGNORE_SWITCH_APP writes and verifies with the online folder gone, so no switch is
            // awaited.
            Assert.Equal(WriteFiles_Result_e.OK, MT_FfsIo.Instance.WriteFiles(ref files, Serial, SwitchAppType_e.IGNORE_SWITCH_APP));
            Assert.Equal("lens.conf::main::depth = 3\n", UnitFile("mnt/lens.conf"));
        }

        [Fact]
        public void VirtualAndRegularFilesAreReadFromTheUnit()
        {
            // Values are typed on reading: 1.5 as a double, "007" kept as a string with its
            // leading zeros, true as a bool.
            UnitFixture.Write("ffs/mnt/meio.cfg", "meio.cfg::camera::height = 1.5\nmeio.cfg::camera::id = 007\nmeio.cfg::camera::on = true\n");
            // The "#" line is skipped, and the first of the two L1 entries wins ("4").
            UnitFixture.Write("ffs/etc/PCW.conf", "# thresholds\n[PCW]\nL1: 4\nL1: 5\n");

            Assert.Equal(TAPI_result_e.e_RESULT_OK, MT_FfsIo.Instance.ReadVirtualFile("meio.cfg", out VirtualFile meio));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, MT_FfsIo.Instance.ReadRegularFile("etc/PCW.conf", out RegularFile pcw));
            // A missing file gives NO_SUCH_FILE and a null out value.
            Assert.Equal(TAPI_result_e.e_RESULT_NO_SUCH_FILE, MT_FfsIo.Instance.ReadVirtualFile("absent.cfg", out VirtualFile absent));

            Assert.Equal(1.5, meio.GetValue<double>("camera", "height"));
            Assert.Equal("007", meio.GetValue<object>("camera", "id"));
            Assert.Equal(true, meio.GetValue<object>("camera", "on"));
            Assert.Equal("4", pcw.GetValue("PCW", "L1"));
            Assert.Equal("PCW.conf", pcw.FileName);
            Assert.Null(absent);
        }

        [Fact]
        public void AlfHandlerReadsMappedKeysAndExportsOnlyTheOnesSet()
        {
            UnitFixture.Write("ffs/mnt/hmw.conf", "hmw.conf::alerts::hmwTime = 2.5\nhmw.conf::alerts::volume = 3\n");
            // MissingAlfLog is static, so it is cleared to hold only this test's entries.
            AlfHandler.ClearLog();
            // Each ALF key maps to a "file::section::key" address in the unit's virtual files.
            var alf = new AlfHandler(new Dictionary<string, string> { ["HMW_TIME"] = "hmw.conf::alerts::hmwTime", ["VOLUME"] = "hmw.conf::alerts::volume" });

            Assert.Equal(2.5, alf.GetValue<double>("HMW_TIME"));
            alf.SetValue("HMW_TIME", 1.8);
            // An unmapped key is not exported; it is logged as "SET UNKNOWN_KEY = 1".
            alf.SetValue("UNKNOWN_KEY", 1);

            // VOLUME was only read, so the single exported file holds just hmwTime.
            var exported = Assert.Single(alf.VirtualFiles);
            Assert.Equal("hmw.conf::alerts::hmwTime = 1.8\n", exported.ToString());
            Assert.Contains("SET UNKNOWN_KEY = 1", AlfHandler.MissingAlfLog);
            // Profile lines with CRLF and blank lines still parse; VOLUME = 4 overrides the unit's
            // 3.
            var profile = new AlfHandler(alf.FileMap, new List<string> { "HMW_TIME = 2.0\r\n\r\nVOLUME = 4\r\n" });
            Assert.Equal(4, profile.GetValue<int>("VOLUME"));
            // A profile without VOLUME leaves it at the value read from the unit's hmw.conf, 3.
            var partial = new AlfHandler(alf.FileMap, new List<string> { "HMW_TIME = 2.0" });
            Assert.Equal(3, partial.GetValue<int>("VOLUME"));
        }
    }
}
