/*
 * Integer-coded enums for application kind, display type, certification log kind and certification
 * status, each with explicit values so the stored numbers do not depend on member order.
 */
namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Application Types
    /// </summary>
    public enum AppTypes
    {
        ALL = 0,
        WizardTool = 1,
        CertificationTool = 2,
        CloneTool = 3,
        ShieldTool = 4,
        ShieldActivatorTool = 5,
        PeripheralsTool = 6,
        AlertConfigTool = 7,
        CalibrationTool = 8,
        WHCloneTool = 9,
        UnitCloneTool = 10,
        SystemValidationTool = 11,
        FisheyeTool = 12,
        FisheyeWideTool = 13
    }

    public enum DisplayType
    {
        None = 0,
        EW3 = 1,
        EW8 = 2,
        EW_MIX = 3,
        Integration = 4,
        ThirdPartyDisplay = 5,
        Other = 6
    }

    public enum CertificationLogTypes
    {
        General = 0,
        CompanyInfo = 1,
        UserInfo = 2,
        UserCertificationStatus = 3
    }

    public enum CertificationStatusTypes
    {
        /// <summary>
        /// Qualified is 0, so a status field left unset reads as Qualified.
        /// </summary>
        Qualified = 0,
        NotQualified = 1,
        Renewal = 2
    }
}
