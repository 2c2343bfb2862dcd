namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// The numeric values are ordinals only; the trailing comments give the code range each
    /// category covers.
    /// </summary>
    public enum ErrorCatg
    {
        ServerError = 0, //E5xxx
        Forbidden = 1, //E403x
        BadRequest = 2, //E400x
        SystemLimitation = 3, //403x
    }

    /// <summary>
    /// Values are grouped by leading HTTP-like digits: 5xxx server, 404x not found, 403x or 403xx
    /// forbidden or limitation, 400x bad request, 409x conflict.
    /// </summary>
    public enum ErrorCodes
    {
        #region 5xxx

        /// <summary>
        /// Zero is also the default for an unset ErrorCodes field.
        /// </summary>
        UNKNOWN_ERR = 0, // undefined error
        InternalServerError = 5001, // some unknownrs errors with IoT
        SAP_Communication = 5002, // could not communicate to SAP server, some check needs to be done at SAP then it can be used again.
        CertToolRep_CreateCertFile = 5003, //  could not create json or tar file for cert tool. whether the file path is wrong or OS permission
        CertToolRep_SendEmail = 5004, // send email to supplier scripted email address to process cert block or unblock

        #endregion 5xxx

        #region 404x

        SAP_SN_NotFound = 4041, /// such  SN could not existed in SAP server.
        RegProdFW_NotFound = 4042, /// product FW not found at given date
        IoT_BaseUrl_NotFound = 4043, /// invalid IoT base url - check callerName from request header
        Installation_NotFound = 4044, /// product installation was not found, it should be some interface integration problem under previous call from other systems
        SFID_NotFound = 4045, /// requested ffsid is invalid
        Product_NotFound = 4046, /// invalid product code - product model id is wrong
        ProductFw_NotFound = 4047, /// invalid product fw - produut fw is wrong
        FfsMapFwVer_NotFound = 4048, /// FFS mapping is not founded - requested FFS should be configured at IotRegProdFw

        #endregion 404x

        #region 4003x

        SAP_Warehouse = 4031, // This SN does not have a valid ware house on SAP server.
        SAP_Card = 4032, // This unit has the order ERROR Card on SAP server.
        SystemLimitationRegulation = 4033, // should match following SAP Model - E-SOLSANEX.PKU, E-SOLSANEX.RMC, E-SOLSANEX.RMC-XL, E-SOLSANEX.RMC-TRIPLE, E-SOLSANEX.RMC-TRIPLE.XL, E-SOLSANEX.UBC, E-SOLSANEX.VBC, E-SOLSANEX.VBC-XL, E-SOLSANEX.VBC-TRIPLE, E-SOLSANEX.VBC-TRIPLE.XL, E-SOLSANEX.VBC-D, E-SOLSANEX.UBC-D, E-SOLSANEX.RMC-D, ILS.RMC, ILS.RMC.XL, ILS.RMC.TRIPLE, ILS.UBC, ILS.VBC, ILS.VBCD, ILS.VBC.XL, ILS.VBC.TRIPLE, ILS.RMCD, LCS.RMC, LCS.RMC.XL, LCS.RMC.TRIPLE, LCS.UBC, LCS.VBC, LCS.VBCD, LCS.VBC.XL, LCS.RMCD
        SAP_SN_RMA = 4034, // RMA unit cannot be used for this SN  - run in to checking as a RMA SN and  it cannot be used at GPI and PKSUsage flow.
        SAP_SN_SaleDate = 4035, // SAP Master data sales date is empty -  calling as a generic SN   with no sales date.
        CloneTool_Detected = 4036, // Clone tool has been used with invalid programming  - should disable calibration counter
        InvalidCalibration_X = 4037, // Product X position malibrated. please check ADSM and MG and Adjusment
        InvalidCalibration_Y = 4038, // Product Y position misaligned from  ADSM and MG and Adjustment
        InvalidCalibration_Pos = 4039, // wrong position - either Z or Y wrong position - cannot recognize the position
        /// <summary>
        /// Once 4031 to 4039 were used up, this range continues with five digits, so 40310 follows
        /// 4039 and stays distinct from the 4001 to 4002 request codes.
        /// </summary>
        IoT_Unit_InvalidStatusToInstall = 40310, // invalid unit status to change - only used status is applied to change into installed.
        SN_LockedRegulation = 40311, // current serial number is locked by regulation or BOM - this kind of SN can be installed but should not changed to used
        SN_RMA = 40312, // current serial number is locked as RMA - couldn't be used until unblocked
        SN_Blocked = 40313, // current serial number is blocked - couldn't be used until unblocked
        SN_NotInstalled = 40314, // current serial number is not installed - cannot be used for installtion defect

        #endregion 4003x

        #region 400x

        /// <summary>
        /// Numerically lower than the 403x and 404x groups even though it is declared after them.
        /// </summary>
        Req_InvalidModel = 4001, // invalid sw model information/id
        Req_InvalidFFS = 4002, // invalid ffs id/information

        #endregion 400x

        #region 409x

        /// <summary>
        /// Only one code exists in the 409x range.
        /// </summary>
        NotUniqueErr = 4091, // not unique error

        #endregion 409x
    }
}
