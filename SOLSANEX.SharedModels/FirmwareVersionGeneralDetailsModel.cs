/*
 * Display view of a firmware version: its name, release date, deleted flag and audit data. Each
 * audit id sits next to a user name, and the nullable fields stay null when no value is set.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FirmwareVersionGeneralDetailsModel
    {
        public Guid FirmwareVersionId { get; set; }
        public string FirmwareVersionName { get; set; }
        public DateTime? ReleaseDate { get; set; }
        public bool? Deleted { get; set; }
        public Guid? CreatedBy { get; set; }
        public string CreatedByUserName { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? LastUpdatedBy { get; set; }
        public string LastUpdatedByUserName { get; set; }
        public DateTime? LastUpdatedOn { get; set; }
    }
}
