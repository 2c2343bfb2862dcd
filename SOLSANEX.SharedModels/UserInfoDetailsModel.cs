/*
 * Extends the base user details with a required user id, an SfId, a short deleted marker with a
 * bool view over it, and creator and updater ids, names and times.
 */
using SOLSANEX.Model.Validation;
using System;

using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class UserInfoDetailsModel : BaseUserInfoDetailsModel
    {
        [Required]
        public Guid UserInfoId { get; set; }

        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfId { get; set; }

        public short? Deleted { get; set; }

        public bool IsDeleted
        {
            get
            {
                // Only a stored 1 counts as deleted, so null, 0 or any other number gives false.
                return Deleted != null ? Deleted == 1 : false;
            }
            set
            {
                // Writing true stores 1 and false stores 0, so after any set Deleted is no longer
                // null.
                this.Deleted = (short?)(value == true ? 1 : 0);
            }
        }

        public Guid? CreatedBy { get; set; }

        [PlainText]
        public string CreatedByNavigationUserName { get; set; }

        public DateTime? CreatedOn { get; set; }

        public Guid? LastUpdatedBy { get; set; }

        [PlainText]
        public string LastUpdatedByNavigationUserName { get; set; }

        public DateTime? LastUpdatedOn { get; set; }

    }
}
