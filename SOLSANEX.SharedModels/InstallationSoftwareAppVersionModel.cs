/*
 * One app version with its type, version text, description and URL. Each string is capped in
 * length and checked by a pattern or plain-text attribute.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppVersionModel
    {
        /// <summary>
        /// Creates an empty app type, so InstallationSoftwareAppType is not null on a new instance.
        /// A caller can still set it to null later.
        /// </summary>
        public InstallationSoftwareAppVersionModel()
        {
            InstallationSoftwareAppType = new InstallationSoftwareAppTypeModel();
        }
        public Guid InstallationSoftwareAppVersionId { get; set; }
        public InstallationSoftwareAppTypeModel InstallationSoftwareAppType { get; set; }
        [MaxLength(100)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string Version { get; set; }
        [MaxLength(200)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        public string Description { get; set; }
        [MaxLength(200)]
        [PlainText]
        public string InstallationSoftwareUrl { get; set; }

    }
}
