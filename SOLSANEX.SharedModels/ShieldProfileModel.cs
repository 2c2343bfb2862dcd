using System;
using System.Collections.Generic;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Summary profile view; the unit list starts empty, not null.
    /// </summary>
    public class ShieldProfileModel
    {
        public ShieldProfileModel()
        {
            ShieldProfileUnit = new List<ShieldProfileUnitModel>();
        }
        public Guid ShieldProfileId { get; set; }

        public string ShieldProfileTypeName { get; set; }

        /// <summary>
        /// Must be filled together with the obsolete ProjectId for older clients.
        /// </summary>
        public Guid? ProjectFleetId { get; set; }
        /// <remarks>
        /// The field is obsolete from b19.6 "Fleet Management feature" 
        /// The field is marked obsolete because moved from `ShieldProfile` to `ProjectFleet` 
        /// For the backward compatibility of b19.6 R&D it should not be removed and should be returned by the correct value- see new `ProjectFleetId`.
        /// </remarks>
        [Obsolete("Use ProjectFleetId")]
        public Guid? ProjectId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDrivingSideRight { get; set; }

        public bool IsGeneric { get; set; }

        /// <summary>
        /// Nested lookups can be null if not loaded.
        /// </summary>
        public ShieldProfileStatusTypeModel ShieldProfileStatusType { get; set; }

        public List<ShieldProfileUnitModel> ShieldProfileUnit { get; set; }

        public VehicleProfileTemplateModel VehicleProfileTemplate { get; set; }
    }
}
