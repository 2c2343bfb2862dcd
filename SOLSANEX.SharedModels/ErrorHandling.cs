/*
 * Carries application error codes through exceptions and response payloads. ErrorCodesException
 * and ErrorModel each hold a list of ErrorCodes values that starts empty and is replaced only when
 * a constructor receives at least one code, so the list is never null after construction unless a
 * caller assigns null. ErrorCodesResponse pairs an HTTP status with an ErrorModel, and the
 * ErrorCodes enum numbers each code by an HTTP status followed by a running index.
 */
using SOLSANEX.SharedModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace SOLSANEX.SharedModels
{
    public class ErrorCodesException : Exception
    {
        public List<ErrorCodes> ErrorCodesList { get; set; } = new List<ErrorCodes>();

        public ErrorCodesException() { }
        public ErrorCodesException(string message) : base(message) { }
        public ErrorCodesException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Both this and the next overload chain to the three-argument constructor, which is the
        /// only one that fills the list.
        /// </summary>
        public ErrorCodesException(params ErrorCodes[] errorCodes) : this(null, null, errorCodes) { }
        public ErrorCodesException(string message, params ErrorCodes[] errorCodes) : this(message, null, errorCodes) { }
        public ErrorCodesException(string message = null, Exception inner = null, params ErrorCodes[] errorCodes) : base(message, inner)
        {
            if (errorCodes != null && errorCodes.Count() > 0)
            {
                this.ErrorCodesList = errorCodes.ToList();
            }
        }

        /// <summary>
        /// Prepends the codes as enum names joined by "\n", e.g. SAP_Communication and SAP_Card
        /// give "ErrorCodesList = SAP_Communication\nSAP_Card", then a newline and the base
        /// exception text; with no codes the prefix is just "ErrorCodesList = ".
        /// </summary>
        public override string ToString() =>
            $"ErrorCodesList = {this.GetErrCodeListDesc()}{System.Environment.NewLine}{base.ToString()}";

        private string GetErrCodeListDesc() =>
            (this.ErrorCodesList == null || this.ErrorCodesList.Count <= 0)
            ? string.Empty
            : string.Join("\n", this.ErrorCodesList.ToArray());
    }

    public class ErrorCodesResponse
    {
        public HttpStatusCode StatusCode { get; set; }
        public ErrorModel ErrModel { get; set; }
    }

    public class ErrorModel
    {
        public Guid? LogKey { get; set; }
        public DateTime? LogTimeStamp { get; set; }
        public string Message { get; set; }

        public List<ErrorCodes> ErrorCodesList { get; set; } = new List<ErrorCodes>();

        public bool IsExistError
        {
            // False when the list is null or empty, so a model with only a Message set reports no
            // error.
            get => this.ErrorCodesList != null && this.ErrorCodesList.Count > 0;
        }

        public ErrorModel() { }
        public ErrorModel(params ErrorCodes[] errCodesList) : this(null, null, errCodesList) { }

        /// <summary>
        /// The codes array becomes a new list only when it is non-empty; a null or empty array
        /// keeps the default empty list. Message is not set here.
        /// </summary>
        public ErrorModel(Guid? logKey, DateTime? logTimeStamp, params ErrorCodes[] errCodesList)
        {
            this.LogTimeStamp = logTimeStamp;
            this.LogKey = logKey;

            if (errCodesList != null && errCodesList.Count() > 0)
            {
                this.ErrorCodesList = errCodesList.ToList();
            }
        }
    }

    public enum ErrorCatg
    {
        ServerError,
        Forbidden,
        BadRequest,
        SystemLimitation
    }

    /// <summary>
    /// Values join a status and an index by digits, not by addition: 4042 is 404 item 2, and after
    /// 4039 the next entry in that group is 40310. UNKNOWN_ERR is 0, the default for an unset
    /// value.
    /// </summary>
    public enum ErrorCodes
    {
        UNKNOWN_ERR = 0,

        
        // HTTP 200 indexes.
        Cognito_SyncPassword_OK = 2001,
        Cognito_SyncPassword_OK_ToChange = 2002,

        
        // HTTP 500 indexes.
        InternalServerError = 5001,
        SAP_Communication = 5002,
        CertToolRep_CreateCertFile = 5003,
        CertToolRep_SendEmail = 5004,
        Cognito_SyncPassword_UserStatusCognito = 5005,
        Cognito_SyncPassword_UserStatusDB = 5006,
    	Cognito_SyncPassword_Policy = 5007,
    	Cognito_ResetPassword = 5008,

        
        // HTTP 404 indexes.
        SAP_SN_NotFound = 4041,
        RegProdFW_NotFound = 4042,
    	IoT_BaseUrl_NotFound = 4043,
    	Installation_NotFound = 4044,
    	SFID_NotFound = 4045,
    	Product_NotFound = 4046,
    	ProductFw_NotFound = 4047,
    	FfsMapFwVer_NotFound = 4048,
    	Cognito_User_NotFound = 4049,


        // HTTP 400 indexes.
        SAP_Warehouse = 4031,
    	SAP_Card = 4032,
    	SystemLimitationRegulation = 4033,
    	SAP_SN_RMA = 4034,
    	SAP_SN_SaleDate = 4035,
    	CloneTool_Detected = 4036,
    	InvalidCalibration_X = 4037,
    	InvalidCalibration_Y = 4038,
    	InvalidCalibration_Pos = 4039,
        IoT_Unit_InvalidStatusToInstall = 40310,

        // HTTP 400 - Authorization indexes.
        SN_LockedRegulation = 40311,
        SN_RMA = 40312,
        SN_Blocked = 40313,
        SN_NotInstalled = 40314,

        Req_InvalidModel = 4001,
        Req_InvalidFFS = 4002,

        Cognito_ResetPassword_BadReqTryAgain = 4003,
        Cognito_ResetPassword_BadReqInit = 4004,
        Cognito_ResetPassword_BadReqBlock = 4005,

        NotUniqueErr = 4091,
    }
}
