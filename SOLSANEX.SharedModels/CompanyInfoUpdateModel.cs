using System;
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Update payload for a company, identified by SfId; only SfId, CompanyName and IsoCountryCode
    /// are required.
    /// </summary>
    public class CompanyInfoUpdateModel
    {
        [Required]
        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SfId { get; set; }

        [Required]
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(128)]
        public string CompanyName { get; set; }

        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(256)]
        public string Address { get; set; }
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(256)]
        public string City { get; set; }

        /// <summary>
        /// Setter drops only one leading '+' or '-', so "+49 123" is stored as "49 123" and "--5"
        /// keeps one '-'; null and empty are stored unchanged.
        /// </summary>
        private string _phone { get; set; } // not allow to initialize the phone number with special chars '+' or '-'  on the first position of number 
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(45)]
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                // The strip runs before validation reads the value, so MaxLength(45) applies to
                // the shortened string.
                if (!String.IsNullOrEmpty(value) && (value.StartsWith("+") || value.StartsWith("-")))
                    _phone = value.Substring(1);
                else
                {
                    _phone = value;
                }
            }
        }

        /// <summary>
        /// Same single-character strip as Phone, applied to the fax number.
        /// </summary>
        private string _fax { get; set; } // not allow to initialize the fax number with special chars '+' or '-'  on the first position of number 
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        [MaxLength(45)]
        public string Fax
        {
            get
            {
                return _fax;
            }
            set
            {
                if (!String.IsNullOrEmpty(value) && (value.StartsWith("+") || value.StartsWith("-")))
                    _fax = value.Substring(1);
                else
                {
                    _fax = value;
                }
            }
        }

        [EmailAddress]
        [MaxLength(256)]
        public string ContactEmail { get; set; }

        /// <summary>
        /// StringLength(3) caps the length at 3 but sets no minimum, so "US" also passes.
        /// </summary>
        [Required]
        [StringLength(3)]
        [PlainText]     //To CATCH INJEXCTION IN UI WHEN DO UPDATE
        public string IsoCountryCode { get; set; }
    }
}
