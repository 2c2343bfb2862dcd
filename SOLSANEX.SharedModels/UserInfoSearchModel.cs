/*
 * Filter set for user searches: user id, user name, first and last name, email, company and
 * software group id lists, a date range and a switch for deleted users. When a specific user id is
 * given, deleted users are always reported as included.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class UserInfoSearchModel
    {
        public Guid? UserInfoId { get; set; }

        [PlainText]
        [MaxLength(64)]
        public string UserName { get; set; }

        [PlainText]
        [MaxLength(64)]
        [Display(Name = "First name")]
        public string FirstName { get; set; }

        [PlainText]
        [MaxLength(64)]
        [DataType(DataType.Text)]
        [Display(Name = "Last name")]
        public string LastName { get; set; }

        [DataType(DataType.EmailAddress)]
        [Display(Name = "Email")]
        public string Email { get; set; }

        [Display(Name = "Company")]
        public List<Guid?> CompanyIdList { get; set; }

        [Display(Name = "Software group")]
        public List<Guid?> InstallationSoftwareGroupIdList { get; set; }

        [DataType(DataType.DateTime)]
        [Display(Name = "From")]
        public DateTime? StartDateTime { get; set; }

        [DataType(DataType.DateTime)]
        [Display(Name = "To")]
        public DateTime? EndDateTime { get; set; }

        /// <summary>
        /// Holds only the value that was set. The property can read true even when this field is
        /// false.
        /// </summary>
        private bool _isIncludeDeletedUsers;

        [Display(Name = "Include Deleted")]
        public bool IsIncludeDeletedUsers
        {
            get
            {
                // True whenever UserInfoId has a value. For example, an id given with the flag set
                // false still reads true.
                return this.UserInfoId.HasValue || this._isIncludeDeletedUsers;
            }
            set
            {
                this._isIncludeDeletedUsers = value;
            }
        }
    }
}
