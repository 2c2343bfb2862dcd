/*
 * Links a camera module sensor id to a serial number, each checked by AlphaNumericRegx.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class CameraModuleSensorSnModel
    {
        public Guid CameraModuleSensorSnId { get; set; }

        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SerialNumber { get; set; }

        /// <summary>
        /// StringLength(64) caps the id at 64 characters and sets no minimum.
        /// </summary>
        [AlphaNumericRegx]
        [StringLength(64)]
        public string CameraModuleSensorId { get; set; }
    }
}
