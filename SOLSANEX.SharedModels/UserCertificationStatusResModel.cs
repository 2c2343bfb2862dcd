using System;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Response row; the audit fields below are null except in the Verify API response.
    /// </summary>
    public class UserCertificationStatusResModel
    {
        public Guid UserCertificationStatusId { get; set; }

        public string SfUserCertId { get; set; }

        public string SfUserId { get; set; }

        public string SfCertificationId { get; set; }

        /// <summary>
        /// Plain string with no validation here, since it is filled on output.
        /// </summary>
        public string QualificationReq { get; set; }

        public string CertificationStatus { get; set; }

        public bool Deleted { get; set; }

        /// <remarks>
        /// This field is needed when we return in Verify API. Otherwise return null.
        /// </remarks>
        public DateTime? LastUpdatedOn { get; set; }

        /// <remarks>
        /// This field is needed when we return in Verify API. Otherwise return null.
        /// </remarks>
        public string LastUpdatedBy { get; set; }

        /// <remarks>
        /// This field is needed when we return in Verify API. Otherwise return null.
        /// </remarks>
        public DateTime? CreatedOn { get; set; }

        /// <remarks>
        /// This field is needed when we return in Verify API. Otherwise return null.
        /// </remarks>
        public string CreatedBy { get; set; }
    }
}
