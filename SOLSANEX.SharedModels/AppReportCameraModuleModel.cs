/*
 * Describes the camera module attached to an app report: the sensor, serial and catalog numbers
 * are capped in length and checked by AlphaNumericRegx, while ProductName has no validation
 * attributes.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels {
    /// <summary>
    /// AppReportCameraModule BL model
    /// </summary>
    public class AppReportCameraModuleModel {
        public Guid AppReportCameraModuleId { get; set; }
        /// <summary>
        /// Nullable, so a camera module can be recorded without a linked product.
        /// </summary>
        public Guid? ProductId { get; set; }

        [AlphaNumericRegx]
        [MaxLength(64)]
        public string SensorId { get; set; }

        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SerialNumber { get; set; }

        [AlphaNumericRegx]
        [MaxLength(50)]
        public string CatalogNumber { get; set; }
        public string ProductName { get; set; }
    }
}
