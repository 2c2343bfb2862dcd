/*
 * Holds the input for creating a shield profile. ShieldProfileUpdateModel inherits every field
 * here and adds the profile id. Name is required and capped at 200 characters, and Description is
 * capped at 1000.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileCreateModel
    {
        [Required]
        public Guid shieldProfileTypeId { get; set; }

        /// <summary>
        /// Nullable, so the status may be left unset on create.
        /// </summary>
        public Guid? ShieldProfileStatusTypeId { get; set; }

        public Guid ProjectId { get; set; }
        

        public Guid[] RegulationIds { get; set; }

        [Required]
        [MaxLength(200)]
        [AlphaNumericSpaceDotUnderscoreDashRegx]
        public string Name { get; set; }

        [MaxLength(1000)]
        [PlainText] //To CATCH INJEXCTION IN UI 
        public string Description { get; set; }

        public bool IsDrivingSideRight { get; set; }

        public bool IsGeneric { get; set; }

        public Guid VehicleInfoId { get; set; }
    }
}
