using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SOLSANEX.SharedModels.AppSettings
{

    /// <summary>
    /// Represents the calibration settings for the application.
    /// </summary>
    public class CalibSettings
    {
        /// <summary>
        /// Gets or sets the maximum camera height.
        /// </summary>
        public double MaxCameraHeight { get; set; }

        /// <summary>
        /// Gets or sets the minimum camera height.
        /// </summary>
        public double MinCameraHeight { get; set; }

        /// <summary>
        /// Gets or sets the maximum foeY.
        /// </summary>
        public double FoeyMax { get; set; }

        /// <summary>
        /// Gets or sets the minimum foeY.
        /// </summary>
        public double FoeyMin { get; set; }

        /// <summary>
        /// Gets or sets the apply from camera height.
        /// </summary>
        public double ApplyFromCameraHeight { get; set; }

        /// <summary>
        /// Represents a list of line offsets for lane departure warning (LDW).
        /// </summary>
        public List<LineOffset> LineOffsetList { get; set; }

        /// <summary>
        /// Gets or sets the list of expected Y values for calibration.
        /// </summary>
        public List<ExpectedY> ExpectedYList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the vehicle height instead of the default camera height.
        /// </summary>
        public bool UseVehicleHeight { get; set; }

        /// <summary>
        /// Gets or sets the camera height tolerance.
        /// </summary>
        public double CameraHeightTolerance { get; set; } = 0.03;
    }


    /// <summary>
    /// Represents a line offset.
    /// </summary>
    public class LineOffset
    {
        /// <summary>
        /// Gets or sets the height of the line offset.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the value of the line offset.
        /// </summary>
        public double Value { get; set; }
    }

    /// <summary>
    /// Represents an expected Y value.
    /// </summary>
    public class ExpectedY
    {
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the value 1.
        /// </summary>
        public string Value1 { get; set; }

        /// <summary>
        /// Gets or sets the value 2.
        /// </summary>
        public string Value2 { get; set; }
    }

    /// <summary>
    /// Represents the CM types overrides.
    /// </summary>
    public class CMTypeOverrides
    {
        /// <summary>
        /// Starts empty so that a settings file without this section yields no overrides rather
        /// than null.
        /// </summary>
        public List<CMType> CMsList { get; set; } = new List<CMType>();
    }

    /// <summary>
    /// Represents a Camera Module (CM) type.
    /// </summary>
    public class CMType
    {
        /// <summary>
        /// Pairs a raw OTP value and bank with the camera module type it maps to.
        /// </summary>
        public string OTP { get; set; }
        public OTP_Bank_e Bank { get; set; }
        public CMType_e Type { get; set; }
    }

    /// <summary>
    /// Represents the settings for FFS I/O.
    /// </summary>
    public class FfsIoSettings
    {
        /// <summary>
        /// Gets or sets the number of retry attempts for writing all data.
        /// </summary>
        public int WriteAllRetryTimes { get; set; }

        /// <summary>
        /// Gets or sets the number of retry attempts for reading data.
        /// </summary>
        public int ReadRetryTimes { get; set; }

        /// <summary>
        /// Gets or sets the interval in seconds between read retry attempts.
        /// </summary>
        public int ReadRetryIntervalSec { get; set; }

        /// <summary>
        /// Gets or sets the behavior for switching applications.
        /// </summary>
        public string SwitchAppBehavior { get; set; }

        /// <summary>
        /// Gets or sets the number of retry attempts for switching applications.
        /// </summary>
        public int SwitchAppRetries { get; set; }
    }

    /// <summary>
    /// Represents the configuration for the FW update.
    /// </summary>
    public class FwUpdateConfig
    {
        /// <summary>
        /// Gets or sets the source of the configuration.
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the list of products.
        /// </summary>
        public List<ProductConfig> Products { get; set; } = new List<ProductConfig>();
    }

    /// <summary>
    /// Represents the configuration for a product.
    /// </summary>
    public class ProductConfig
    {
        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the MEST version.
        /// </summary>
        public string MestVersion { get; set; }

        /// <summary>
        /// Gets or sets the file name of the MEST.
        /// </summary>
        public string MestFileName { get; set; }

        /// <summary>
        /// Gets or sets the boot version.
        /// </summary>
        public string BootVersion { get; set; }

        /// <summary>
        /// Gets or sets the file name of the boot.
        /// </summary>
        public string BootFileName { get; set; }

        /// <summary>
        /// Gets or sets the file name of the firmware.
        /// </summary>
        public string FwFileName { get; set; }

        /// <summary>
        /// Gets or sets the list of supported boot versions.
        /// </summary>
        public List<string> SupportedBootVersions { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether MEST is flashed in the bank application.
        /// </summary>
        public string MestFlashBankApp { get; set; }

        /// <summary>
        /// Gets or sets the OTA log.
        /// </summary>
        public string OTALog { get; set; }

        /// <summary>
        /// Gets or sets the connection timeout.
        /// </summary>
        public int ConnectionTimeout { get; set; }

        /// <summary>
        /// Gets or sets the delay after shutdown.
        /// </summary>
        public int AfterShutdownDelay { get; set; }

        /// <summary>
        /// Gets or sets the shutdown timeout.
        /// </summary>
        public double ShutdownTimeout { get; set; }
    }

    /// <summary>
    /// Represents the general settings.
    /// </summary>
    public class GeneralSettings
    {
        /// <summary>
        /// Gets or sets the list of supported MEST names.
        /// </summary>
        public List<string> MestSupported { get; set; }

        /// <summary>
        /// Gets or sets the list of authorized products.
        /// </summary>
        public List<string> AuthorizedProducts { get; set; }

        /// <summary>
        /// Gets or sets the overlap offset.
        /// </summary>
        public double OverlapOffset { get; set; }

        /// <summary>
        /// Gets or sets the list of authorized camera module versions.
        /// </summary>
        public List<string> AuthorizedCameraModules { get; set; }

        /// <summary>
        /// Gets or sets the raw value of the camera module type byte position AsString.
        /// </summary>
        [JsonProperty("CMTypeBytePosition")]
        public string CMTypeBytePositionRaw { get; set; }

        /// <summary>
        /// Gets the camera module type byte position.
        /// </summary>
        [JsonIgnore]
        public int CMTypeBytePosition
        {
            // Read-only. The JSON carries the raw string under the name "CMTypeBytePosition" and
            // this value is derived from it.
            get
            {
                // An absent or empty setting falls back to position 12.
                if (string.IsNullOrEmpty(CMTypeBytePositionRaw))
                {
                    return 0x0C;
                }
                else if (CMTypeBytePositionRaw.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    // A "0x" prefix in either case means hexadecimal. For example, "0x0C" gives 12
                    // and "0x10" gives 16. Bad digits throw FormatException.
                    return int.Parse(CMTypeBytePositionRaw.Substring(2), NumberStyles.HexNumber);
                }
                else
                {
                    // Without the prefix the value is read as decimal, so "12" is 12 and "0C"
                    // throws.
                    return int.Parse(CMTypeBytePositionRaw);
                }
            }
        }

        /// <summary>
        /// These defaults apply when the settings file omits the key. A key that is present
        /// replaces the whole object or collection rather than merging into it.
        /// </summary>
        public List<string> SplitDisplaySenderPositions { get; set; } = new List<string> { "Center" };
        public SplitDisplayReceiverPositions SplitDisplayReceiverPositions { get; set; } = new SplitDisplayReceiverPositions
        {
            Left = new PositionInfo { Position = "Rear_Left", Id = "0x640" },
            Right = new PositionInfo { Position = "Rear_Right", Id = "0x650" }
        };

        public double OverlapFactor { get; set; } = 1.0;
        /// <summary>
        /// Keys are doubles, so a lookup needs an exact match. A value between -6.5 and 13.5 finds
        /// no entry.
        /// </summary>
        public Dictionary<double, int> DeltaValues { get; set; } = new Dictionary<double, int>
        {
            { -6.5, 488 },
            { 13.5, 568 }
        };

        /// <summary>
        /// Keys are case-sensitive. Any lookup fallback to "default" is up to the caller.
        /// </summary>
        public Dictionary<string, ProtocolInfo> ProtocolsAndOffsets { get; set; } = new Dictionary<string, ProtocolInfo>
        {
            { "CarInfo", new ProtocolInfo { Regular = "0x703", Split = "0x706" } },
            { "default", new ProtocolInfo { Regular = "0x30", Split = "0x60" } }
        };

        /// <summary>
        /// Gets or sets the list of valid CM types in byte format.
        /// </summary>
        public List<byte> CMTypeValidByteValue { get; set; } = new ();

        /// <summary>
        /// Gets or sets the tolerance for the camera height.
        /// </summary>
        public double CameraHeightTolerance { get; set; } = 0.03;

        /// <summary>
        /// Gets or sets the list of CM types that are allowed to be flashed to the device.
        /// </summary>
        public List<CMType_e> AllowedCMTypes { get; set; } = new List<CMType_e>();
    }

    public class ProtocolInfo
    {
        public string Regular { get; set; }
        public string Split { get; set; }
    }

    public class SplitDisplayReceiverPositions
    {
        public PositionInfo Left { get; set; }
        public PositionInfo Right { get; set; }
    }

    public class PositionInfo
    {
        public string Position { get; set; }
        public string Id { get; set; }
    }

    /// <summary>
    /// Represents the available warnings for the IHC STD.
    /// </summary>
    public class IHCOutputData
    {
        /// <summary>
        /// Gets or sets the list of all available warnings.
        /// </summary>
        public List<IHCOutputWarning> Warnings { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of warnings that can be sent simultaneously to EW display.
        /// </summary>
        public int MaxNumberOfWarnings { get; set; }
    }

    /// <summary>
    /// Represents a warning that sent by device to the TPD.
    /// </summary>
    public class IHCOutputWarning
    {
        /// <summary>
        /// Gets or sets the warning.
        /// </summary>
        public string Warning { get; set; }
        /// <summary>
        /// Gets or sets the output channel.
        /// </summary>
        public string Channel { get; set; }
        /// <summary>
        /// Gets or sets the list of signals that are sent to the TPD.
        /// </summary>
        public string[] Signals { get; set; }
        /// <summary>
        /// Indicates whether the warning is sent separately or must be combined with other warnings.
        /// </summary>
        public bool IsStandAlone { get; set; }
    }


    /// <summary>
    /// Represents the settings for the ISA (Intelligent Speed Assist) system.
    /// </summary>
    public class ISASettings
    {
        /// <summary>
        /// Parallel lists of allowed speed limits for each unit system.
        /// </summary>
        public List<int> SpeedLimitsKMH { get; set; }
        public List<int> SpeedLimitsMPH { get; set; }
        public List<int> Countries { get; set; }
        public List<string> VehicleTypes { get; set; }
        public int MaxVehicleWeight { get; set; }
    }


    /// <summary>
    /// Represents the settings for peripherals.
    /// </summary>
    public class PeripheralsSettings
    {
        public int GPSMessageTimespan { get; set; }
        public int GPSMinMessageCount { get; set; }
        public int LogFileSize { get; set; }
        public List<string> AdditionalLogs { get; set; }
    }

    /// <summary>
    /// Represents the peripheral test settings and results.
    /// </summary>
    public class PeripheralsTest
    {
        /// <summary>
        /// Maps a product name to the peripheral tests it runs.
        /// </summary>
        public Dictionary<string, string[]> Product2PeripheralsTest { get; set; }
    }

    /// <summary>
    /// Represents the settings for the system validation tool.
    /// </summary>
    public class SystemValidationToolSettings
    { 
        /// <summary>
        /// Represents a dictionary that maps the ShieldUnitPositions enum to a list of ids represented as 16-bit ASCII decimal values.
        /// </summary>
        public Dictionary<ShieldUnitPositions, List<string>> Position2Id_s;

        /// <summary>
        /// Represents a list of Junction Board IDs associated with a system validation tool.
        /// </summary>
        public List<string> JB_Ids_s;

        /// <summary>
        /// Represents the list of DBC files names.
        /// </summary>
        public List<string> DBCFilesName;

        /// <summary>
        /// Represents the name of the DBC mapping file.
        /// </summary>
        public string DBCMappingFileName;

        /// <summary>
        /// Represents a collection of products that are authorized to use the system validation tool.
        /// </summary>
        public List<string> AuthorizedProducts { get; set; } = new ();

        /// <summary>
        /// Represents a dictionary that maps the ShieldUnitPositions enum to a list of ids represented as 16-bit decimal values.
        /// </summary>
        public Dictionary<ShieldUnitPositions, List<uint>> Position2Id
        {
            // Rebuilt on every read, so changes to the returned dictionary are lost. Each id is
            // parsed as hex, so "640" gives 1600 and "0x640" also gives 1600. Throws if
            // Position2Id_s is null or an id is not valid hex.
            get
            {
                return this.Position2Id_s.ToDictionary(
                    kvp => kvp.Key,
                    kvp => kvp.Value.Select(s => Convert.ToUInt32(s, 16)).ToList()
                );
            }
        }

        /// <summary>
        /// Represents the collection of JB IDs.
        /// </summary>
        public List<UInt32> JB_Ids
        {
            get
            {
                // Same hex parsing as Position2Id, rebuilt on each read. Throws if JB_Ids_s is
                // null.
                return this.JB_Ids_s.Select(s => Convert.ToUInt32(s, 16)).ToList();
            }
        }

        /// <summary>
        /// Constant representing the maximum detection time for Shield unit.
        /// If the Shield unit config is not received and this time has elapsed since the last RX frame - an error is detected.
        /// </summary>
        public int MaxDetectionTime = 1500;

        /// <summary>
        /// Represents the timeout value in milliseconds for error detection.
        /// </summary>
        public int ErrorDetectionTimeout = 500;

        /// <summary>
        /// Represents whether to validate Master driving side by Shield unit config.
        /// </summary>
        public bool CheckDrivingSide = true;

        /// <summary>
        /// Represents whether to skip validation of Master driving side by Shield unit config (LHD/RHD).
        /// </summary>
        public bool SkipMasterDrivingSideValidation = true;

        /// <summary>
        /// Represents the maximum wait time in seconds for Master TAC images validation.
        /// </summary>
        public int MaxWaitForMasterTACImages = 60; 
    }

    /// <summary>
    /// Represents the settings for the unit types.
    /// </summary>
    public class UnitTypesSettings
    {
        /// <summary>
        /// Gets or sets the list of valid part number for master ECUs.
        /// </summary>
        public List<string> MasterUnitPNList { get; set; } = new List<string>();

        /// <summary>
        /// Gets or sets the list of valid part number for side ECUs.
        /// </summary>
        public List<string> SideUnitPNList { get; set; } = new List<string>();
    }
}
