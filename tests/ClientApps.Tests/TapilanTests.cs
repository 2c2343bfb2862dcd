/*
 * Calls TAPILAN_Wrapper directly against the simulated unit, whose file system is the folder "ffs"
 * and whose live files are the folder "online". It covers status, versions, the serial,
 * single-file writes and moves, whole uploads, listing and attaching. Every test shares the one
 * wrapper instance and the fixture's folder. Files left by one test remain for the later ones.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using TAPILAN;
using TAPILAN.Structs;
using Xunit;

namespace ClientApps.Tests
{
    [Collection("Unit")]
    public class TapilanTests
    {
        /// <summary>
        /// The singleton carries its state across tests, so each test that attaches also detaches.
        /// </summary>
        private readonly TAPILAN_Wrapper _unit = TAPILAN_Wrapper.Instance;

        [Fact]
        public void LibraryOpensAndTheUnitRuns()
        {
            // Starting from unknown shows that getStatus really set the value.
            TAPI_status_e status = TAPI_status_e.e_UNKNOWN_MODE;

            Assert.True(_unit.IsLibOpen);
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.getStatus(ref status));
            Assert.Equal(TAPI_status_e.e_RUNNING_MODE, status);
        }

        [Fact]
        public void VersionsAreParsedFromTheAbout()
        {
            UnitFixture.Write("version.txt", "4.2.1");
            // Section and key decide each entry: Brain and BootManager give their versions,
            // Hardware gives board and revision, Camera_main gives chip revision and OTP. Spaces
            // around "=" may or may not be there.
            UnitFixture.Write("about.txt", "[Brain]\nVersion = B7\n[BootManager]\nVersion=BM3\n[Hardware]\nBoard=EyeQ4\nRevision=C\n[Camera_main]\ncameraChipRevision = 0x22\nOTPData = 00FF\n");
            string mest = null;
            var versions = new Dictionary<VersionType_e, string>();

            // MEST comes from version.txt, not from the about text.
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.GetMestVersion(ref mest));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.GetAboutVersions(ref versions));

            Assert.Equal("4.2.1", mest);
            Assert.Equal(new Dictionary<VersionType_e, string>
            {
                [VersionType_e.MEST] = "4.2.1", [VersionType_e.BRAIN] = "B7", [VersionType_e.BOOT_MANAGER] = "BM3",
                [VersionType_e.BOARD] = "EyeQ4", [VersionType_e.BOARD_REVISION] = "C",
                [VersionType_e.CAMERA_CHIP_REVISION] = "0x22", [VersionType_e.CAMERA_OTP] = "00FF",
            }, versions);
        }

        [Fact]
        public void SerialNumberIsReadFromTheOtpFile()
        {
            // The SN line is found after other lines.
            UnitFixture.Write("ffs/OTP/SN.txt", "Part: 7\nSN: 0123456789ABCDEF\n");
            string sn = null;

            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.GetSerialNumber(ref sn));
            Assert.Equal("0123456789ABCDEF", sn);
        }

        [Fact]
        public void FileIsWrittenReadAndErased()
        {
            string read = null;

            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.WriteFile("etc/test.conf", "speed = 30\n"));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.ReadFile("etc/test.conf", ref read));
            Assert.Equal("speed = 30\n", read);
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.EraseFile("etc/test.conf"));
            Assert.Equal(TAPI_result_e.e_RESULT_NO_SUCH_FILE, _unit.ReadFile("etc/test.conf", ref read));
            // Erasing again fails, so erase really removed the file.
            Assert.Equal(TAPI_result_e.e_RESULT_NO_SUCH_FILE, _unit.EraseFile("etc/test.conf"));
        }

        [Fact]
        public void FileSystemIsUploadedFileByFile()
        {
            string read = null;

            // An empty value still creates the file, checked below.
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.UploadFFS(new Dictionary<string, string> { ["up/a.conf"] = "gain = 2\n", ["up/b.conf"] = "" }));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.ReadFile("up/a.conf", ref read));
            Assert.Equal("gain = 2\n", read);
            Assert.True(File.Exists(Path.Combine(UnitFixture.Folder, "ffs/up/b.conf")));
        }

        [Fact]
        public void FileIsRenamedThenRemoved()
        {
            string read = null;
            UnitFixture.Write("ffs/etc/a.conf", "gain = 2\n");

            // Renaming into a folder that does not yet exist succeeds, and the old name no longer
            // reads.
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.renameFile("etc/a.conf", "etc/new/b.conf"));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.ReadFile("etc/new/b.conf", ref read));
            Assert.Equal("gain = 2\n", read);
            Assert.Equal(TAPI_result_e.e_RESULT_NO_SUCH_FILE, _unit.ReadFile("etc/a.conf", ref read));
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.removeFile("etc/new/b.conf"));
            Assert.Equal(TAPI_result_e.e_RESULT_NO_SUCH_FILE, _unit.ReadFile("etc/new/b.conf", ref read));
        }

        [Fact]
        public void ReadingAMissingFileSaysSoAndLeavesTheReply()
        {
            // A failed read leaves the ref argument unchanged.
            string read = "before";

            Assert.Equal(TAPI_result_e.e_RESULT_NO_SUCH_FILE, _unit.ReadFile("missing.txt", ref read));
            Assert.Equal("before", read);
        }

        [Fact]
        public void FilesAreListedWithTheirSize()
        {
            UnitFixture.Write("ffs/list/a.txt", "abc");
            UnitFixture.Write("ffs/list/b/c.bin", "12345");
            var files = new Dictionary<string, ulong>();

            // Keys are paths relative to ffs with forward slashes, nested folders included; values
            // are sizes in bytes.
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.getListFFS(ref files));
            Assert.Equal(3UL, files["list/a.txt"]);
            Assert.Equal(5UL, files["list/b/c.bin"]);
        }

        [Fact]
        public void AttachDeliversTheRequestedFilesUntilDetach()
        {
            // "/dev/car/signals.pgm" in Attach maps to online/dev/car/signals.pgm.
            UnitFixture.Write("online/dev/car/signals.pgm", "P2 signals");
            // Present but not requested, so the frame must not contain it.
            UnitFixture.Write("online/dev/can/read0.can", "can");
            Dictionary<string, byte[]> frame = null;
            var delivered = new ManualResetEventSlim();

            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.Attach("AWS2", files => { frame = files; delivered.Set(); }, new List<string> { "/dev/car/signals.pgm" }));
            // Waits up to 5 s for the first delivery from the callback.
            Assert.True(delivered.Wait(5000));
            var watch = Stopwatch.StartNew();
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.Detach());

            // Detach must stop the delivery within 2 s.
            Assert.True(watch.ElapsedMilliseconds < 2000);
            Assert.False(_unit.IsAttached);
            Assert.Equal(new[] { "/dev/car/signals.pgm" }, frame.Keys);
            Assert.Equal("P2 signals", Encoding.ASCII.GetString(frame["/dev/car/signals.pgm"]));
        }

        [Fact]
        public void LostLinkIsReportedOnceWhileAttached()
        {
            // With the online folder gone, the attached link finds nothing, which counts as a lost
            // link.
            string online = Path.Combine(UnitFixture.Folder, "online");
            if (Directory.Exists(online)) Directory.Delete(online, true);
            int errors = 0;

            // The fourth argument is the error callback; errors counts its calls.
            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.Attach("AWS2", files => { }, new List<string>(), () => errors++));
            Thread.Sleep(500);

            Assert.Equal(TAPI_result_e.e_RESULT_OK, _unit.Detach());
            // Though attached for 500 ms, the loss is reported just once.
            Assert.Equal(1, errors);
        }
    }
}
