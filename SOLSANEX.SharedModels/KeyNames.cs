/*
 * Holds shared string keys for tool application types, installation software, SAP warehouses,
 * version names, regulations and limitation kinds. It also defines small enums for SeeQ unit
 * exceptions, report types, system status and shield unit positions. All members are constants or
 * enum values, so nothing here holds state or needs an order of calls.
 */
namespace SOLSANEX.SharedModels
{
    public static class KeyNames
    {
        public static class AppTypes
        {
            /// <summary>
            /// Unlike every other AppTypes value, this string does not end in "Tool".
            /// </summary>
            public const string ALL = "All";

            public const string IC_DESKTOP = "ICDesktopTool";
            public const string CLONE_TOOL = "CloneTool";
            public const string WH_CLONE_TOOL = "WHCloneTool";
            public const string UNIT_CLONE_TOOL = "UnitCloneTool";
            public const string WIZARD_TOOL = "WizardTool";
            public const string CERT_TOOL = "CertificationTool";
            public const string SHIELD_TOOL = "ShieldTool";
            public const string SHIELD_ACTIVATOR_TOOL = "ShieldActivatorTool";
            public const string PERIPHERALS_TOOL = "PeripheralsTool";
            public const string ALERT_CONFIG_TOOL = "AlertConfigTool";
            public const string ALERT_CONFIG_SHIELD_TOOL = "AlertConfigShieldTool";
            public const string CALIB_TOOL = "CalibrationTool";
            public const string SEEQ_UPDATE_TOOL = "SeeQUpdateTool";
            /// <summary>
            /// The constant name and its string differ in word order, so lookups must match the
            /// string value.
            /// </summary>
            public const string FIX_APN_TOOL = "FwUpdateApnFixTool";
            public const string MASTER_TEMPLATE_TOOL = "MasterTemplateTool";
            public const string FISHEYE_TOOL = "FisheyeTool";
            public const string FISHEYE_WIDE_TOOL = "FisheyeWideTool";
            public const string FW_UPDATE_TOOL = "FwUpdateTool";
            public const string SYSTEM_VALIDATION_TOOL = "SystemValidationTool";
        }

        public static class InstSwTypesNames
        {
            public const string INSTALLATION_CENTER = "InstallationCenter";
        }

        public static class SAPWarehouse
        {
            /// <summary>
            /// SAPWarehouse and Regulation repeat the strings "IDF" and "Inbal", so a bare string
            /// cannot show which class it came from.
            /// </summary>
            public const string IDF = "IDF";
            public const string Inbal = "Inbal";
        }

        public static class VersionsNames
        {
            public const string UNKNOWN_VER_NAME = "UNKNOWN";
        }

        public static class Regulation
        {
            public const string IDF = "IDF";
            public const string IDF_LV = "IDF_LV";
            public const string Inbal = "Inbal";
        }

        public static class LimitationType
        {
            public const string Allow = "Allow";
            public const string Deny = "Deny";
        }
    }

    public enum SeeQUnitExceptionType
    {
        /// <summary>
        /// Unknown is 0, so it is also default(SeeQUnitExceptionType).
        /// </summary>
        Unknown = 0,
        InvalidPosition,
    }

    public enum ReportTypes
    {
        /// <summary>
        /// Numbering starts at 1, so default(ReportTypes) is 0 and matches no named member.
        /// </summary>
        AppReport = 1,
        InstallReport
    }

    public enum SystemStatusTypes
    {
        /// <summary>
        /// None is 1, not 0, so an unset SystemStatusTypes value is not None.
        /// </summary>
        None = 1,
        Regulation,
        RMA,
        Blocked,
    }

    public enum ShieldUnitPositions
    {
        None = 0,
        Master = 1,
        Right = 2,
        Center = 3,
        Left = 4,
        Left_Corner = 5,
        Rear_Right = 6,
        Rear_Left = 7,
        Right_Corner = 8,
        // The camera setup positions of the fisheye calibration (profile metadata SetupPosition).
        MainCamUpCenter,
        /// <summary>
        /// Values continue on from Right_Corner: MainCamUpCenter is 9, this is 10, and
        /// Right50CmSideAndHelper is 16. Inserting a member above any of them shifts every later
        /// number.
        /// </summary>
        MainCamUpFront25Meters,
        Left40CmSide,
        Right40CmSide,
        Left50CmSide,
        Left50CmSideAndHelper,
        Right50CmSide,
        Right50CmSideAndHelper,
    }
}
