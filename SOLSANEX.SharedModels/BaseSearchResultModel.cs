/*
 * Holds the audit fields shared by search result rows. Every field is nullable, so a row with no
 * audit data leaves them null, and each user id sits beside a user name string.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class BaseSearchResultModel
    {
        public bool? Deleted { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? LastUpdatedBy { get; set; }
        public DateTime? LastUpdatedOn { get; set; }

        public string LastUpdatedByNavigationUserName { get; set; }
        public string CreatedByNavigationUserName { get; set; }
    }
}
