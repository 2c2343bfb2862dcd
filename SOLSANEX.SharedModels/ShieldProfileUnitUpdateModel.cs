/*
 * Carries changes to an existing shield profile unit, identified by ShieldProfileUnitId. The text
 * fields keep the create model's limits of 1000 and 2000 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileUnitUpdateModel
    {
        public Guid ShieldProfileUnitId { get; set; }

        public Guid ShieldUnitPositionId { get; set; }

        /// <summary>
        /// Not nullable here, unlike in the create model.
        /// </summary>
        public Guid ShieldProfileSensitivityId { get; set; }

        [MaxLength(1000)]
        [PlainText] //To CATCH INJEXCTION IN UI 
        public string Description { get; set; }

        [MaxLength(2000)]
        [PlainText] //To CATCH INJEXCTION IN UI 
        public string CalibrationInfo { get; set; }
    }
}
