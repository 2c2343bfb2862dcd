/*
 * Declares the enums shared across the program: HTTP methods, content types with their MIME
 * strings, request, login and error statuses, data request kinds, hardware and app identifiers,
 * and calibration and signal settings. Many enums add alias names that reuse an existing member's
 * value. Such names compare equal, a switch may list only one of them, and ToString on such a
 * value can return any of its names.
 */
namespace AlvoMex
{
    #region Enums
    /// <summary>
    /// POST is 0, so it is the default.
    /// </summary>
    public enum HttpRequestMethod_e { POST, GET, PUT, DELETE };

    /// <summary>
    /// StringEnum.GetStringValue returns each member's StringValue text; for example, TextXml gives
    /// "text/xml".
    /// </summary>
    public enum ContentType_e
    {
        [StringValue("application/x-www-form-urlencoded")]
        ApplicationXWwwFormUrlencoded,
        [StringValue("")]
        Text,
        [StringValue("text/plain")]
        TextPlain,
        [StringValue("application/json")]
        ApplicationJson,
        [StringValue("application/xml")]
        ApplicationXml,
        [StringValue("text/xml")]
        TextXml,
        [StringValue("text/html")]
        TextHtml
    };

    /// <summary>
    /// The eleven base members take the values 0 to 10, and every alias reuses one of them: OK,
    /// Success and RESPONSE_OK all equal REPLY_OK, which is 7. An unvalued member appended after
    /// the aliases would take WebFailedWithError's 8 plus one, which is 9, the same as
    /// TOKEN_EXPIRED. New distinct statuses therefore belong on the first line.
    /// </summary>
    public enum RequestStatus_e { INVALID_DB, INVALID_REQUEST, INVALID_PARAMETER, INVALID_REPLY, INVALID_SERVER, UNKNOWN_ERROR, NO_CONNECTION, REPLY_OK, REPLY_WITH_ERRORS, TOKEN_EXPIRED, TRUST_FAILURE,
        // DataLayer's names: the login block reads the token from an OK reply and the error code from a 400 reply
        OK = REPLY_OK, BadRequest = REPLY_WITH_ERRORS, Error = UNKNOWN_ERROR, ErrorTrustFailure = TRUST_FAILURE,
        ErrorNameResolutionFailure = NO_CONNECTION, RequestStatusFailTokenExpired = TOKEN_EXPIRED,
        /// <summary>
        /// RequestStatusSignInError equals OK and REPLY_OK, so a test against it also matches a
        /// successful reply.
        /// </summary>
        RequestStatusSignInError = OK, RequestStatusWebReqBadResult = BadRequest,
        // callers' names
        Success = OK, Successful = OK, Ok = OK, RESPONSE_OK = OK, eData_Ok = OK, FatalError = Error, WebFailedWithError = BadRequest,
    };

    /// <summary>
    /// The 48 base members, from Authorize to GetShieldProfileSpecificFileContents, take the values
    /// 0 to 47, and the alias lines add no new values. Aliases may chain: DR_LOGIN equals Login,
    /// which equals Authorize, which is 0.
    /// </summary>
    public enum DataRequest_e
    {
        Authorize,
        GetVehicleManufacturerAndModelList,
        GetVehicleInfo,
        GetVersionInfo,
        GetUserInfo,
        GetLookupTables,
        GetSerialNumberInfo,
        ReportInstallationWizard,
        ReportInstallationCloneTool,
        ReportInstallationWhCloneTool,
        ReportInstallationShield,
        GetShieldProfile,
        ReportShieldValidator,
        GetCloneToolProjectProfile,
        GetCloneToolProfileUnit,
        GetWhCloneToolProjectProfile,
        GetWhCloneToolProfileUnit,
        GetWhCloneToolProfileUnitFile,
        GetFisheyeProfileUnit,
        GetFisheyeProfileUnitFile,
        GetFisheyeProjectProfile,
        TechComponent,
        SystemConfig,
        CertificateDownload,
        CertificationReport,
        Certificates,
        CheckVersion,
        LicensePlateTypes,
        GetRegulations,
        GetIHCOutputData,
        ProductConfig,
        ProductConfigFfsMap,
        BaseReport,
        AppSettings,
        FfsMap,
        GetVehicleTypes,
        GetSystemValidationUnitsInfo,
        GetSystemValidationPDF,
        ReportSystemValidation,
        SendSystemValidationMail,
        GetSystemValidationMasterTAC,
        GetSystemValidationSideUnitsTAC,
        GetSystemValidationSideUnitsFiles,
        GetFisheyeWideProfileUnit,
        GetFisheyeWideProfileUnitFile,
        GetFisheyeWideProjectProfile,
        GetShieldProfileVersionFiles,
        GetShieldProfileSpecificFileContents,
        // DataLayer's names (WebServiceRequest's dictionary; LicensePlateTypes is its own)
        Login = Authorize, Models = GetVehicleManufacturerAndModelList, ModelsInfo = GetVehicleInfo, AppInit = GetVersionInfo,
        UserInfo = GetUserInfo, InstallationCenterInit = GetLookupTables, SnInfo = GetSerialNumberInfo,
        WizardAppReport = ReportInstallationWizard, PostCloneAppReport = ReportInstallationCloneTool,
        PostWhCloneAppReport = ReportInstallationWhCloneTool, PostShieldAppReportUnitVersion = ReportInstallationShield,
        ShieldSwUpgradeInit = GetShieldProfile, PostShieldAppReportFullSystemVersion = ReportShieldValidator,
        GetCloneProfile = GetCloneToolProjectProfile, GetCloneProfileUnits = GetCloneToolProfileUnit,
        GetWHCloneProfile = GetWhCloneToolProjectProfile, GetWHCloneProfileUnits = GetWhCloneToolProfileUnit,
        GetWHCloneProfileUnitFile = GetWhCloneToolProfileUnitFile, GetFisheyeCloneProfileUnits = GetFisheyeProfileUnit,
        GetFisheyeCloneProfileUnitFile = GetFisheyeProfileUnitFile, GetFisheyeCloneProfile = GetFisheyeProjectProfile,
        PostSwAppReport = TechComponent, GetSystemConfig = SystemConfig, GetSystemCertificate = CertificateDownload,
        PostAppReport = CertificationReport, GetWarrantyInit = GetRegulations, OutputData = GetIHCOutputData,
        PostConfigAppReport = ProductConfig, GetProductConfigFFSMap = ProductConfigFfsMap, PostCmpAppReport = BaseReport,
        GetAppSettings = AppSettings, GetFfsMap = FfsMap, UnassignedModels = GetVehicleTypes,
        GetSystemValidationShieldInit = GetSystemValidationUnitsInfo, GetSystemValidationSheildCertificate = GetSystemValidationPDF,
        PostSystemValidationShieldReport = ReportSystemValidation, PostSystemValidationCertificateMail = SendSystemValidationMail,
        GetSystemValidationMasterUnitsFiles = GetSystemValidationMasterTAC,
        GetSystemValidationSideRadarUnitsFiles = GetSystemValidationSideUnitsTAC,
        GetSystemValidationSideRadarUnitFiles = GetSystemValidationSideUnitsFiles,
        GetFisheyeCloneProfileUnitsFEW = GetFisheyeWideProfileUnit, GetFisheyeCloneProfileUnitFileFEW = GetFisheyeWideProfileUnitFile,
        GetFisheyeCloneProfileFEW = GetFisheyeWideProjectProfile,
        // callers' names
        DR_LOGIN = Login, GetVehiclesManufacturersAndModels = Models, eData_VehicleTypes = UnassignedModels,
        DataRequest_IHCOUTPUT = OutputData, GetRegulationsList = GetWarrantyInit, SendInspectionMessage = GetSystemConfig,
        DownloadPDF = GetSystemCertificate, SendGeneralReport = PostCmpAppReport, SendAppReportWizard = WizardAppReport,
        SendAppReportCloneTool = PostCloneAppReport, SendAppReportWHCloneTool = PostWhCloneAppReport,
        SendAppReportShieldUnit = PostShieldAppReportUnitVersion, SendAppReportShieldFullSystem = PostShieldAppReportFullSystemVersion,
        SendAppSystemValidationToolReport = PostSystemValidationShieldReport, SendAppCertToolReport = PostAppReport,
        /// <summary>
        /// The Shield-named aliases reach other members through chains. GetShieldProfiles is
        /// GetShieldProfile (11), while GetShieldProfileSelection is GetWhCloneToolProjectProfile
        /// (15) and GetShieldFisheyeProfiles is GetFisheyeWideProjectProfile (45).
        /// </summary>
        GetShieldProfileSelection = GetWHCloneProfile, GetShieldProfileUnitActiveFileContents = GetWHCloneProfileUnits,
        GetShieldProfileUnitMetadataFileContents = GetWHCloneProfileUnitFile,
        GetShieldProfiles = ShieldSwUpgradeInit, GetShieldFisheyeProfiles = GetFisheyeCloneProfileFEW,
        GetShieldFisheyeProfileVersionFiles = GetFisheyeCloneProfileUnitsFEW,
        /// <summary>
        /// GetFisheyeWideProfileUnitFile is 44, so an unvalued member declared after this line
        /// would get 45 and equal GetFisheyeWideProjectProfile. New distinct requests go after
        /// GetShieldProfileSpecificFileContents, which numbers them from 48 onward.
        /// </summary>
        GetShieldFisheyeProfileSpecificFileContents = GetFisheyeCloneProfileUnitFileFEW,
    };

    /// <summary>
    /// LOGGED_IN is 0, the default, so an unassigned status reads as LOGGED_IN and OK.
    /// RESET_PASSWORD_REQUIRED is 8, and an unvalued member added after the alias line would repeat
    /// that value.
    /// </summary>
    public enum LoginStatus_e
    {
        LOGGED_IN,              // Correct username and password - login successfully.
        USERNAME_PASSWORD_ERROR,// Incorrect username or password
        BLOCKED,                // User is blocked
        DELETED,                // User is deleted
        LOG_EXPIRED,            // Too many invalid login attempt within the last hour
        INVALID_APP_VERSION,    // Application version has been updated
        UNKNOWN_ERROR,          // Any other error
        CONNECTION_ERROR,        // No TCP connection, no reply from server, and any other unexpected results
        RESET_PASSWORD_REQUIRED,
        OK = LOGGED_IN, ERR_WRONG_USER_PASS = USERNAME_PASSWORD_ERROR, ERR_CONNECTION_TIMEOUT = CONNECTION_ERROR,
    };

    /// <summary>
    /// Five positions, 0 to 4, and each FIELD_ name equals one plain name; for example,
    /// FIELD_CHECKLIST is TOOLS.
    /// </summary>
    public enum StatusBarField_e { USER_NAME, SERIAL_NUMBER, SELECTED_VEHICLE, TOOLS, SERVER_URL, FIELD_USERNAME = USER_NAME, FIELD_SN = SERIAL_NUMBER, FIELD_VEHICLE = SELECTED_VEHICLE, FIELD_CHECKLIST = TOOLS, FIELD_SERVERURL = SERVER_URL };

    /// <summary>
    /// Values follow declaration order, not the trailing number. The two match up to REV5_2_19
    /// (19), but REV5_3_22 is 20, REV5_2_23 is 21 and REV5_5_20 is 22. Casts and ordering
    /// comparisons use these positions.
    /// </summary>
    public enum BomRevision_e { UNKNOWN, REV1_0_1, REV2_0_2, REV2_0_3, REV2_0_4, REV2_0_5, REV2_0_6, REV3_0_7, REV3_0_8, REV3_0_9, REV4_0_10, REV4_1_11, REV5_0_12, REV5_0_13, REV5_0_14, REV5_1_15, REV5_2_16, REV5_2_17, REV5_2_18, REV5_2_19, REV5_3_22, REV5_2_23, REV5_5_20 };
    /// <summary>
    /// UNKNOWN is 0 here and in Manufacturer_e, so a field that is never assigned reads UNKNOWN.
    /// </summary>
    public enum Product_e { UNKNOWN, BRD000301, BRD000854 };
    public enum Manufacturer_e { UNKNOWN, SCC };
    /// <summary>
    /// Sixteen base members, from Wizard (0) to WHCloneTool (15). FishEyeWide and FisheyeWide
    /// differ only in case and are both 14, while FishEye is the distinct value 11.
    /// </summary>
    public enum InstallationCenterApp_e { Wizard, CloneTool, ShieldPlus, AlertConfig, AlertConfigShield, ShieldPlusValidator, Peripherals, CalibrationTool, CertificationTool, SeeQUpdateTool, MasterTemplateTool, FishEye, FwUpdateTool, SystemValidationTool, FisheyeWide, WHCloneTool,
        FishEyeWide = FisheyeWide, Configuration = AlertConfig, PERIPHERALS_TOOL = Peripherals, Certification = CertificationTool, Shield = ShieldPlus };

    /// <summary>
    /// NO_ERROR is 0. MeException's parameterless constructor uses GENERAL_ERROR, which is 6.
    /// </summary>
    public enum WsError_e { NO_ERROR, INVALID_WEBSERVER, INVALID_DB, INVALID_REQUEST, INVALID_PARAMETERS, INVALID_REPLY, GENERAL_ERROR };

    /// <summary>
    /// NoIssue is 0 and so the default; UnknownError, the last member, is 17.
    /// </summary>
    public enum SystemIssue_e { NoIssue, JB_Missing, JB_Unexpected, ISAConfigInvalid, ISADisplayInvalid, ISAProductInvalid, MissingProtocol, InstallationKeyEmpty, SNMissing, InvalidInstallationKeyOrSN, UnitInError, MasterConfigMismatchSetup, FailToReadFFS, InconsistentDrivingSide, UnexpectedPhantomMessages, Unexpected0x300Sensor, Missing0x300Sensor, UnknownError };

    /// <summary>
    /// AZURE is 0, so a ServerData built with the parameterless constructor or given an unparseable
    /// environment ends up AZURE.
    /// </summary>
    public enum Environments_e { AZURE, AWS };

    /// <summary>
    /// Eight positions, 0 to 7, and the capitalised names alias them; for example, ProductionYear
    /// is year, which is 2.
    /// </summary>
    public enum VehicleSelectionComboBox_e { manufacturer, model, year, engineType, engineCapacity, productionCountry, trim, profile,
        Manufacturer = manufacturer, CarModel = model, ProductionYear = year, EngineType = engineType, EngineCapacity = engineCapacity, ProductionCountry = productionCountry, Trim = trim, Profile = profile };

    /// <summary>
    /// METRIC is 0, so a userUnits entry whose Units is never set reads METRIC.
    /// </summary>
    public enum Units_e { METRIC, IMPERIAL }

    /// <summary>
    /// Outcome of a TAC camera calibration step.
    /// </summary>
    public enum TAC_Status
    {
        /// <summary>
        /// Success is 0 and every failure is 1 to 11, so TAC_SUCCESS and NO_TAC_ERROR are the same
        /// value.
        /// </summary>
        NO_TAC_ERROR,
        CAMERA_HEIGHT_MISMATCH_ERROR,
        FOEX_MIN_MAX_ERROR,
        FOEY_MIN_MAX_ERROR,
        ROLL_ANGLE_TOO_LARGE_ERROR,
        LINE_NOT_FOUND_TAC_ERROR,
        LINE_MISMATCH_TAC_ERROR,
        FAR_CLOSE_ROLL_TAC_ERROR,
        INCOMPATIBLE_CLOSE_FAR_TAC_ERROR,
        SWITCH_CLOSE_FAR_TAC_ERROR,
        SAME_CLOSE_FAR_TAC_ERROR,
        TAC_TOO_STRONG_HOOD_REFLECTION,
        TAC_SUCCESS = NO_TAC_ERROR
    }

    /// <summary>
    /// CAN2 mode of the unit (Silent: listen only); Default: none chosen yet.
    /// </summary>
    public enum CAN_MODE { Default, Silent, Normal }

    /// <summary>
    /// Where the unit takes a vehicle signal from: the CAN2 bus (Digital), the analog speed wire, the AUX wire
    /// (Invert = active low), or nowhere. The names are the SourceDescription of the back-end's signal sources.
    /// </summary>
    public enum SignalSource_e { Digital, Analog, AnalogInvert, Aux, AuxInvert, Disabled }
    #endregion
}
