/*
 * Carries the input for adding a unit to a shield profile at a given position.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileUnitCreateModel
    {
        public Guid ShieldProfileId { get; set; }

        public Guid ShieldUnitPositionId { get; set; }

        /// <summary>
        /// Nullable here, unlike in the update and details models, so sensitivity may be omitted on
        /// create.
        /// </summary>
        public Guid? ShieldProfileSensitivityId { get; set; }

        [MaxLength(1000)]
        [PlainText] //To CATCH INJEXCTION IN UI 
        public string Description { get; set; }

        [MaxLength(2000)]
        [PlainText] //To CATCH INJEXCTION IN UI 
        public string CalibrationInfo { get; set; }
    }
}
