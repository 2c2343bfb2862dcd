/*
 * A software type with a name and an optional Osid link. Osid is nullable, and Osname is at most
 * 15 characters and pattern checked.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareTypeDetailsModel
    {
        public Guid InstallationSoftwareTypesId { get; set; }
        [MaxLength(45)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string SoftwareTypeName { get; set; }
        public Guid? Osid { get; set; }
        [MaxLength(15)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string Osname { get; set; }
    }
}
