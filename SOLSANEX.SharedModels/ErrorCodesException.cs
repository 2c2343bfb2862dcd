/*
 * An exception that carries a list of ErrorCodes next to the usual message and inner exception,
 * and prints those codes ahead of the standard exception text. The constructors that take codes
 * all pass them to the three-argument one, which copies the array into the list. The other
 * constructors leave the list empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSANEX.SharedModels
{
    public class ErrorCodesException : Exception
    {
        public List<ErrorCodes> ErrorCodesList { get; set; } = new List<ErrorCodes>();

        public ErrorCodesException() : base()
        {
        }

        public ErrorCodesException(string message) : base(message)
        {
        }

        public ErrorCodesException(string message, Exception inner) : base(message, inner)
        {
        }

        #region [Overloaded Constructors + Params]

        /// <summary>
        /// With no message supplied, null is forwarded to the base exception, so it reports its
        /// default message.
        /// </summary>
        public ErrorCodesException(params ErrorCodes[] errorCodes)
            : this(null, null, errorCodes)
        {
        }

        public ErrorCodesException(string message, params ErrorCodes[] errorCodes)
            : this(message, null, errorCodes)
        {
        }

        public ErrorCodesException(string message = null, Exception inner = null, params ErrorCodes[] errorCodes)
            : base(message, inner)
        {
            // An explicit null array keeps the empty list instead of storing null.
            if (errorCodes != null)
            {
                ErrorCodesList = errorCodes.ToList();
            }
        }

        #endregion [Overloaded Constructors + Params]

        public override string ToString()
        {
            // For example, SAP_Card and SN_Blocked give "ErrorCodesList = SAP_Card\nSN_Blocked",
            // then a newline and the base text.
            return $"ErrorCodesList = " +
                GetErrCodeListDesc() + Environment.NewLine + base.ToString();
        }

        private string GetErrCodeListDesc()
        {
            // The list has a public setter, so it may be null.
            if (ErrorCodesList == null || ErrorCodesList.Count <= 0) { return string.Empty; }

            return string.Join("\n", ErrorCodesList.ToArray());
        }
    }
}
