/*
 * Display type record with an id, a name of at most 200 characters checked by
 * AlphaNumericSpaceDotUnderscoreDashRegx, and a plain-text description of up to 200.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class SystemDisplayTypeModel
    {
        public Guid SystemDisplayTypeId { get; set; }

        [MaxLength(200)]
        [AlphaNumericSpaceDotUnderscoreDashRegx]
        public string Name { get; set; }

        [MaxLength(200)]
        [PlainText]
        public string Description { get; set; } 
    }
}
