/*
 * Returns a stored certification status with its Guid keys and audit fields. It also includes the
 * related certification, the status type name, and the user names behind CreatedBy and
 * LastUpdatedBy.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class UserCertificationStatusDetailsModel
    {
        public Guid UserCertificationStatusId { get; set; }

        /// <summary>
        /// Holds a string id, unlike the Guid keys around it.
        /// </summary>
        public string SfId { get; set; }

        public Guid CertificationId { get; set; }

        public Guid UserInfoId { get; set; }

        public Guid CertificationStatusTypeId { get; set; }

        public bool Deleted { get; set; }

        public Guid CreatedBy { get; set; }

        public DateTime CreatedOn { get; set; }

        public Guid LastUpdatedBy { get; set; }

        public DateTime LastUpdatedOn { get; set; }
        public CertificationModel Certification { get; set; }
        
        public string CertificationStatusTypeName { get; set; }
        
        public string CreatedByNavigationUserName { get; set; }

        public string LastUpdatedByNavigationUserName { get; set; }
    }
}
