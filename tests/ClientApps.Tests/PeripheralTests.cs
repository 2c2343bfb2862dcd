/*
 * Exercises the connect stage's Peripheral checks on modem, gyro and GPS data laid out as unit
 * files. Each test writes the files through UnitFixture and calls one Validate method. It then
 * compares the returned bool, the status codes joined with commas (empty when there are none), and
 * what the method wrote into the shared AppReportModel. The constructor opens the library, builds
 * Peripheral over the report and sets the private _timeoutSec by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using Apps.SharedStages.ConnectToSeeQ;
using SOLSANEX.SharedModels;
using TAPILAN;
using Xunit;

namespace ClientApps.Tests
{
    /// <summary>
    /// The connect stage's peripheral checks on the unit's logs and info file. A check that fails
    /// waits for valid data until its timeout, cut here from 150 s to 2 s.
    /// </summary>
    [Collection("Unit")]
    public class PeripheralTests
    {
        /// <summary>
        /// Peripheral writes modem details and the GPS location into this report, which the tests
        /// read afterwards.
        /// </summary>
        private readonly AppReportModel _report = new AppReportModel();
        private readonly Peripheral _peripheral;

        public PeripheralTests()
        {
            UnitFixture.Write("app.txt", "AWS2 :");
            // libOpen runs before Peripheral is built.
            TAPILAN_Wrapper.Instance.libOpen();
            _peripheral = new Peripheral(_report);
            typeof(Peripheral).GetField("_timeoutSec", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_peripheral, 2);
        }

        /// <summary>
        /// Rows 1 and 2 read the GSM log: with an APN the check is valid, and without one it fails
        /// with FieldMissingOrEmpty. Rows 3 and 4 read info.cfg: a missing ip_address and provider
        /// are listed as codes but the check still passes, and a short sim_imei fails with
        /// InvalidSimImei.
        /// </summary>
        [Theory]
        [InlineData(false, "x model=EC25 fw_ver=R06 sn=8675 APN='rem8.com'\nx sim_id=89883010001\n", true, "")]
        [InlineData(false, "x model=EC25 fw_ver=R06 sn=8675\nx sim_id=89883010001\n", false, "FieldMissingOrEmpty")]
        [InlineData(true, "modem_imei = 8675\nmodem_model = EC25\nsim_imei = 89883010001\napn = rem8.com\nfw_ver = R06\n", true, "IpAddressMissing,ProviderMissing")]
        [InlineData(true, "modem_imei = 8675\nmodem_model = EC25\nsim_imei = 1234\napn = rem8.com\nfw_ver = R06\nip_address = \"10.0.0.2\"\nprovider = P\n", false, "InvalidSimImei")]
        public void ModemValuesFromTheGsmLogOrTheInfoFile(bool useInfoCfg, string text, bool valid, string codes)
        {
            UnitFixture.Write(useInfoCfg ? "ffs/proc/ims/info.cfg" : "online/dev/log/GSM", text);

            Assert.Equal(valid, _peripheral.ValidateModem(out List<PeripheralStatusCode> statusCodes, useInfoCfg));

            Assert.Equal(codes, string.Join(",", statusCodes));
            // The IMEI is stored in all four cases, whether the check passed or not.
            Assert.Equal("8675", _report.Modem.Imei);
        }

        /// <summary>
        /// Rows 1 and 2 differ only in trailing spaces, and both parse. Row 3 changes only the
        /// second line's yaw and pitch, which is enough to give GyroOutOfBoundaries.
        /// </summary>
        [Theory]
        [InlineData("yaw 1.5 pitch -2.0 roll 0.5 \nyaw 9.0 pitch -9.0 roll 0 \n", true, "")]
        [InlineData("yaw 1.5 pitch -2.0 roll 0.5\nyaw 9.0 pitch -9.0 roll 0\n", true, "")]
        [InlineData("yaw 1.5 pitch -2.0 roll 0.5 \nyaw 0.2 pitch -9.5 roll 0 \n", false, "GyroOutOfBoundaries")]
        public void GyroLinesWithinTheBound(string lines, bool valid, string codes)
        {
            UnitFixture.Write("online/dev/gyro/LSM6DSL.gyro", lines);

            Assert.Equal(valid, _peripheral.ValidateGyro(out List<PeripheralStatusCode> statusCodes));

            Assert.Equal(codes, string.Join(",", statusCodes));
        }

        /// <summary>
        /// An RMC sentence with status A yields the raw latitude and longitude, each with its
        /// hemisphere. Status V yields no location and GPSNoReception, yet ValidateGPS still
        /// returns true.
        /// </summary>
        [Theory]
        [InlineData("$GNRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,,*6A\n", "{ \"Latitude\": \"4807.038, N\", \"Longitude\": \"01131.000, E\" }", "")]
        [InlineData("$GNRMC,123519,V,,,,,,,230394,,*6A\n", null, "GPSNoReception")]
        public void GpsRmcActiveGivesTheLocationAndVoidNoReception(string nmea, string location, string codes)
        {
            UnitFixture.Write("online/dev/gps/read1.nmea", nmea);
            UnitFixture.Write("online/dev/gps/read1.pps", "1712345678\n");

            Assert.True(_peripheral.ValidateGPS(out List<PeripheralStatusCode> statusCodes));

            Assert.Equal(codes, string.Join(",", statusCodes));
            Assert.Equal(location, _report.LocationRawData);
        }
    }
}
