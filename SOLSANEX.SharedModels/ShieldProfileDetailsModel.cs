using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Detailed profile view; the constructor makes ShieldProfileUnit an empty list so callers can
    /// add without a null check.
    /// </summary>
    public class ShieldProfileDetailsModel
    {
        public ShieldProfileDetailsModel()
        {
            ShieldProfileUnit = new List<ShieldProfileUnitDetailsModel>();
        }
        public Guid ShieldProfileId { get; set; }

        public Guid ShieldProfileTypeId { get; set; }

        /// <remarks>
        /// The field was exposed in "NonCU API" but it is obsolete by definition
        /// </remarks>
        public Guid? VehicleProfileTemplateId { get; set; }

        public Guid? ShieldProfileStatusTypeId { get; set; }

        /// <summary>
        /// Current link to the fleet; the obsolete ProjectId below must still carry the correct
        /// value for older clients.
        /// </summary>
        public Guid? ProjectFleetId { get; set; }
        /// <remarks>
        /// The field was exposed in "NonCU API" but it is no needed any more
        /// The field is obsolete from b19.6 "Fleet Management feature" 
        /// The field is marked obsolete because moved from `ShieldProfile` to `ProjectFleet` 
        /// For the backward compatibility of b19.6 R&D it should not be removed and should be returned by the correct value- see new `ProjectFleetId`.
        /// </remarks>
        [Obsolete("Use ProjectFleetId")]
        public Guid? ProjectId { get; set; }
        /// <summary>
        /// Not initialised, so it can be null.
        /// </summary>
        public Guid[] RegulationIds { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDrivingSideRight { get; set; }

        public bool IsGeneric { get; set; }

        public bool Deleted { get; set; }

        /// <summary>
        /// Nested Project and ProjectFleet are both kept for the same compatibility reason.
        /// </summary>
        public ProjectModel Project { get; set; }
        public ProjectFleetModel ProjectFleet { get; set; }

        public ShieldProfileTypeModel ShieldProfileType { get; set; }

        public VehicleProfileTemplateModel VehicleProfileTemplate { get; set; }

        public List<ShieldProfileUnitDetailsModel> ShieldProfileUnit { get; set; }
    }
}
