/*
 * Error details for a caller: an optional log key and timestamp, a message and a list of codes.
 * IsExistError reports whether any code is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSANEX.SharedModels
{
    public class ErrorModel
    {
        public Guid? LogKey { get; set; }
        public DateTime? LogTimeStamp { get; set; }
        public string Message { get; set; }
        public List<ErrorCodes> ErrorCodesList { get; set; } = new List<ErrorCodes>();
        /// <summary>
        /// The null check is needed because the public setter can assign null.
        /// </summary>
        public bool IsExistError => (ErrorCodesList != null && ErrorCodesList.Count > 0);

        #region Constructors

        public ErrorModel()
        {
        }

        public ErrorModel(params ErrorCodes[] errCodesList)
            : this(null, null, errCodesList)
        {
        }

        /// <summary>
        /// Message is not set by any constructor, only through its property.
        /// </summary>
        public ErrorModel(Guid? logKey, DateTime? logTimeStamp, params ErrorCodes[] errCodesList)
        {
            LogTimeStamp = logTimeStamp;
            LogKey = logKey;
            // A null array keeps the empty list, so IsExistError stays false.
            if( errCodesList != null )
            {
                ErrorCodesList = errCodesList.ToList();
            }
        }

        #endregion Constructors
    }
}
