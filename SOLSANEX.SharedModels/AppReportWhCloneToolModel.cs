/*
 * Extends the base app report with an optional ShieldProfileUnitId and installation key.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportWhCloneToolModel : BaseAppReportModel
    {
        public Guid? ShieldProfileUnitId { get; set; }

        public Guid? InstallationKey { get; set; }

        /// <summary>
        /// True when the key is null or Guid.Empty and false for any other Guid, so both unset
        /// forms are treated alike.
        /// </summary>
        public bool IsEmptyInstallationKey
        {
            get
            {
                return !InstallationKey.HasValue || InstallationKey == Guid.Empty;
            }
        }
    }
}
