using SOLSANEX.Model.Validation;
using System;
using System.Linq;

using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Shared user fields; the Guid ids have string twins used for form binding.
    /// </summary>
    public class BaseUserInfoDetailsModel
    {
        [Required]
        [Display(Name = "Username")]
        [MaxLength(256,ErrorMessage = "Max length is 256")]
        [MinLength(4, ErrorMessage = "Min length is 4")]
        [DataType(DataType.EmailAddress)]
        [RegularExpression(@"^(?!.*[\%\/\\\&\?\,\'\;\:\!\-]{2}).*$", ErrorMessage = "Not allowed consecutive special chars" )]
        public virtual string UserName { get; set; }

        [Required]
        [DataType(DataType.EmailAddress)]
        [RegularExpression(@"^(?!.*[\%\/\\\&\?\,\'\;\:\!\-]{2}).*$", ErrorMessage = "Not allowed consecutive special chars")]
        public string Email { get; set; }

        [DataType(DataType.PhoneNumber)]
        [Display(Name = "Cell Phone")]
        public string CellPhoneNumber { get; set; }

        [DataType(DataType.PhoneNumber)]
        [Display(Name = "Phone")]
        public string PhoneNumber { get; set; }



        [PlainText]
        [Display(Name = "Company")]
        public string CompanyCompanyName { get; set; }
        /*
         *
         * Next property used for
         * Validations and binding when getting Data from Model !!!
         */
        [Required]
        public Guid CompanyId { get; set; }

        /*
         * Next property used for
         * Validations and binding when getting Data from Form !!!
         */
        [Required]
        public string CompanyIdStr
        {
            get
            {
                // Gives lowercase Guid text, and an unset id gives null
                // so Required on this string rejects it.
                return CompanyId == Guid.Empty ? null : CompanyId.ToString().ToLower();
            }
            set
            {
                Guid guid;
                // Text that does not parse sets Guid.Empty, so a bad value passes Required on the
                // Guid property.
                if (Guid.TryParse(value, out guid))
                    this.CompanyId = guid;
                else
                    this.CompanyId = Guid.Empty;
            }
        }

        [PlainText]
        [MaxLength(64)]
        [Display(Name = "First name")]
        public string FirstName { get; set; }

        [PlainText]
        [MaxLength(64)]
        [DataType(DataType.Text)]
        [Display(Name = "Last name")]
        public string LastName { get; set; }

        [PlainText]
        [MaxLength(250)]
        [Display(Name = "Picture")]
        public string PicturePath { get; set; }


        /* Next property used for
            * Validations and binding when getting Data from Model
            * and setting Data into Model!!!
            */
        [AlphaNumericUnderscoreRegx]
        [Display(Name = "SW Group")]
        public string InstallationSoftwareGroupGroupName { get; set; }


        /* Next property is required
            */
        [Required]
        [Display(Name = "SW Group")]
        public Guid? InstallationSoftwareGroupId { get; set; }

        /*
        * Next property is required
        * Next property used for
        * Validations and binding when getting Data from Form !!!
        */
        [Required]
        public string InstallationSoftwareGroupIdStr
        {
            get
            {
                // Null when no group is set, so Required on this string rejects a missing group.
                return InstallationSoftwareGroupId.HasValue ? InstallationSoftwareGroupId.ToString().ToLower() : null;
            }
            set
            {
                Guid guid;
                // Text that does not parse clears the id to null rather than throwing.
                if (Guid.TryParse(value, out guid))
                    this.InstallationSoftwareGroupId = guid;
                else
                    this.InstallationSoftwareGroupId = null;
            }
        }

        [DataType(DataType.Date)]
        [Display(Name = "Birthday")]
        public DateTime? BirthDay { get; set; }
    }
}
