/*
 * Returns a shield profile unit with its position, sensitivity, text fields and attached file
 * records, under the same length and PlainText checks as the create model.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileUnitDetailsModel
    {
        public Guid ShieldProfileUnitId { get; set; }

        public Guid ShieldProfileId { get; set; }

        public Guid ShieldUnitPositionId { get; set; }

        public Guid ShieldProfileSensitivityId { get; set; }
        
        [MaxLength(1000)]
        [PlainText] //To CATCH INJEXCTION IN UI 
        public string Description { get; set; }

        [MaxLength(2000)]
        [PlainText] //To CATCH INJEXCTION IN UI 
        public string CalibrationInfo { get; set; }

        /// <summary>
        /// Not initialised here, so it is null unless the producer fills it.
        /// </summary>
        public List<ShieldProfileUnitFileModel> ShieldProfileUnitFile { get; set; }
    }
}
