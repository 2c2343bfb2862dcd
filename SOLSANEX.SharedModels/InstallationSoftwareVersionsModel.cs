/*
 * Input for a software version: a pattern-checked name of up to 50 characters and a nested type
 * model that starts null.
 */
using SOLSANEX.Model.Validation;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareVersionsModel
    {
        [MaxLength(50)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string Name { get; set; }
        public InstallationSoftwareTypeModel InstallationSoftwareType { get; set; }
    }
}
