/*
 * App type id and name. The name is at most 100 characters and is checked by the alphanumeric
 * pattern attribute.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppTypeModel
    {
        public Guid InstallationSoftwareAppTypeId { get; set; }
        [MaxLength(100)]
        [AlphaNumericRegx]
        public string Name { get; set; }
    }
}
