/*
 * Carries a manufacturer update request: the outer payload wraps one update model holding the
 * target ID, the new name, an optional logo path and an uploaded file inside its own wrapper
 * class.
 */
namespace SOLSANEX.SharedModels.Manufacturer
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using SOLSANEX.SharedModels.ValidationAttributes;
    using Microsoft.AspNetCore.Http;

    public class ManufacturerUpdatePayLoad
    {
        public class ManufacturerUpdateModel
        {
            [Required]
            public Guid ManufacturerID { get; set; }

            public IFormFileWrapper FormFile { get; set; }

            [Required]
            [MaxLength(45)]
            [PlainText]
            public string ManufacturerName { get; set; }

            /// <summary>
            /// Not marked Required, and PlainText passes null or empty values, so this can be left
            /// out.
            /// </summary>
            [MaxLength(100)]
            [PlainText]
            public string ManufacturerLogoPath { get; set; }
        }

        public class IFormFileWrapper
        {
            public IFormFile File { get; set; }
        }

        public ManufacturerUpdateModel ManufacturerUpdate { get; set; }
    }
}
