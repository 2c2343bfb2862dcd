using System;
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Fields shared by user create, update and view; SfId and SfCompanyId are alphanumeric strings
    /// of up to 20 characters.
    /// </summary>
    public class BaseUserInfoModel
    {
        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfId { get; set; }

        [Required]
        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfCompanyId { get; set; }

        /// <summary>
        /// Length must be between 4 and 256. The regex rejects two adjacent characters from % / \
        /// &amp; ? , ' ; : ! -, so "a--b" fails and "a-b" passes.
        /// </summary>
        [Required]
        [MaxLength(256, ErrorMessage = "Max length is 256")]
        [MinLength(4, ErrorMessage = "Min length is 4")]
        [DataType(DataType.EmailAddress)]
        [Display(Name = "Username")]
        [RegularExpression("^(?!.*[\\%\\/\\\\\\&\\?\\,\\'\\;\\:\\!\\-]{2}).*$", ErrorMessage = "Not allowed consecutive special chars")]
        public string UserName { get; set; }

        /// <summary>
        /// Same adjacency rule as UserName but with no length limit. DataType is only a display
        /// hint and does not check the email format.
        /// </summary>
        [Required]
        [DataType(DataType.EmailAddress)]
        [RegularExpression("^(?!.*[\\%\\/\\\\\\&\\?\\,\\'\\;\\:\\!\\-]{2}).*$", ErrorMessage = "Not allowed consecutive special chars")]
        public string Email { get; set; }

        /// <summary>
        /// Setter drops one leading '+' or '-', so "+972501234567" is stored as "972501234567";
        /// null and empty pass through.
        /// </summary>
        private string _cellPhoneNumber { get; set; } // not allow to initialize the cell phone number with special chars '+' or '-'  on the first position of number 
        [DataType(DataType.PhoneNumber)]
        [Display(Name = "Cell Phone")]
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(64)]
        public string CellPhoneNumber
        {
            get
            {
                return _cellPhoneNumber;
            }
            set
            {
                // The strip happens on assignment, so MaxLength(64) and PlainText validate the
                // stripped value.
                if (!String.IsNullOrEmpty(value) && (value.StartsWith("+") || value.StartsWith("-")))
                    _cellPhoneNumber = value.Substring(1);
                else
                {
                    _cellPhoneNumber = value;
                }
            }
        }

        /// <summary>
        /// Same single-character strip as CellPhoneNumber.
        /// </summary>
        private string _phoneNumber { get; set; } // not allow to initialize the phone number with special chars '+' or '-'  on the first position of number 
        [DataType(DataType.PhoneNumber)]
        [Display(Name = "Phone")]
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(64)]
        public string PhoneNumber {
            get
            {
                return _phoneNumber;
            }
            set
            {
                if (!String.IsNullOrEmpty(value) && (value.StartsWith("+") || value.StartsWith("-")))
                    _phoneNumber = value.Substring(1);
                else
                {
                    _phoneNumber = value;
                }
            }
        }

        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(64)]
        [Display(Name = "First name")]
        public string FirstName { get; set; }

        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(64)]
        [DataType(DataType.Text)]
        [Display(Name = "Last name")]
        public string LastName { get; set; } 
    }
}
