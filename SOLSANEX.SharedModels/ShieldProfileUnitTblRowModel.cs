/*
 * One row of the unit table, holding ids, position name, deleted flag, and who created and last
 * updated it and when.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileUnitTblRowModel
    {
        public Guid ShieldProfileUnitId { get; set; }
        public Guid ShieldProfileId { get; set; }
        public Guid ShieldUnitPositionId { get; set; }
        public string ShieldUnitPositionPosition { get; set; }
        public bool Deleted { get; set; }
        public Guid CreatedBy { get; set; }
        /// <summary>
        /// User name matching CreatedBy, held alongside the id.
        /// </summary>
        public string CreatedByNavigationUserName { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid LastUpdatedBy { get; set; }
        public string LastUpdatedByNavigationUserName { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}
