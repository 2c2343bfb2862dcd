/*
 * Holds search filters for certification status records, and none of them is marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class UserCertificationStatusSearchModel
    {
        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SfUserCertId { get; set; }

        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SfUserId { get; set; }

        [MaxLength(20)]
        [AlphaNumericRegx]
        public string SfCertificationId { get; set; }

        /// <summary>
        /// Accepts only Qualified, NotQualified or Renewal, each in one of three casings. For
        /// example, Qualified, qualified and QUALIFIED pass, but qUalified fails.
        /// </summary>
        [MaxLength(20)]
        [RegularExpression("^(Qualified|qualified|QUALIFIED|NotQualified|notqualified|NOTQUALIFIED|Renewal|renewal|RENEWAL)$", ErrorMessage = "Invalid CertificationStatus")]
        public string CertificationStatus { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Defaults to false when not sent.
        /// </summary>
        public bool IncludeDeleted { get; set; }
    }
}
