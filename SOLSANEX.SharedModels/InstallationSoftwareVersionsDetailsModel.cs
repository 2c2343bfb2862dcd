/*
 * A software version with a name, a URL, and nested type and InstallationSoftwareDictVer details.
 * Only Name is validated, at most 50 characters, and the nested objects start null.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareVersionsDetailsModel
    {
        public Guid InstallationSoftwareVersionsId { get; set; }
        [MaxLength(50)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string Name { get; set; }
        public string InstallationSoftwareUrl { get; set; }
        public InstallationSoftwareTypeDetailsModel InstallationSoftwareType { get; set; }
        public InstallationSoftwareDictVerModel InstallationSoftwareDictVer { get; set; }
    }
}
