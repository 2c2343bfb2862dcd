/*
 * Extends the base user fields with the internal id, company, software group name, deletion flag
 * and audit stamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class UserInfoModel : BaseUserInfoModel
    {
        [Required]
        public Guid UserInfoId { get; set; }

        [PlainText]
        [MaxLength(128)]
        [Display(Name = "Company")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Nullable yet Required, so a null CompanyId fails validation while the type can still
        /// hold null.
        /// </summary>
        [Required]
        public Guid? CompanyId { get; set; }
        

        [AlphaNumericUnderscoreRegx]
        [MaxLength(50)]
        [Display(Name = "SW Group")]
        public string InstallationSoftwareGroupGroupName { get; set; }
        

        public bool Deleted { get; set; }
        
        public DateTime? LastUpdatedOn { get; set; }

        /// <summary>
        /// CreatedBy and LastUpdatedBy hold strings here rather than Guids, capped at 256
        /// characters.
        /// </summary>
        [MaxLength(256)]
        public string LastUpdatedBy { get; set; }

        public DateTime? CreatedOn { get; set; }

        [MaxLength(256)]
        public string CreatedBy { get; set; }
    }
}
