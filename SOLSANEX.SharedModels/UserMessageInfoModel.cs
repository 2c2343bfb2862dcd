/*
 * Tracks the sending of messages to one user, with the last send time, success and error counts,
 * and retry, success and confirmation flags.
 */
using SOLSANEX.Model.Validation;
using System;

namespace SOLSANEX.SharedModels
{
    public class UserMessageInfoModel
    {
        public Guid UserMessageId { get; set; }
        public Guid UserInfoId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public DateTime? LastSendDate { get; set; }
        /// <summary>
        /// Nullable counts, so null stays distinct from zero.
        /// </summary>
        public int? CntSuccess { get; set; }
        public int? ErrorCount { get; set; }
        public bool IsRetry { get; set; }
        public bool IsSucceeded { get; set; }
        public bool IsConfirmed { get; set; }
    }
}
