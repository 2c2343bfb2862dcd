/*
 * Two recipient shapes share one required-email rule; the details shape also carries its own id
 * and the id of the full system it belongs to.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldFullSystemRecipientModel
    {
        /// <summary>
        /// The pattern rejects any text containing two consecutive characters from % / \ &amp; ? ,
        /// ' ; : ! -, such as "a--b", while a single one, as in "a-b", passes.
        /// </summary>
        [Required]
        [DataType(DataType.EmailAddress)]
        [RegularExpression("^(?!.*[\\%\\/\\\\\\&\\?\\,\\'\\;\\:\\!\\-]{2}).*$", ErrorMessage = "Not allowed consecutive special chars")]
        public string Email { get; set; }
    }

    public class AppReportShieldFullSystemRecipientDetailsModel
    {
        public Guid AppReportShieldFullSystemRecipientId { get; set; }
        public Guid AppReportShieldFullSystemId { get; set; }

        [Required]
        [DataType(DataType.EmailAddress)]
        [RegularExpression("^(?!.*[\\%\\/\\\\\\&\\?\\,\\'\\;\\:\\!\\-]{2}).*$", ErrorMessage = "Not allowed consecutive special chars")]
        public string Email { get; set; }
    }
}
