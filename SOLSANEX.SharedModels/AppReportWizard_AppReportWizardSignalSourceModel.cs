/*
 * Defines a wizard signal source entry that links a signal type id to a source id with remarks. A
 * display subclass adds the entry's own id, the signal name and the source description.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class AppReportWizardSignalSourceModel
    {
        public Guid SignalTypeId { get; set; }
        public Guid SignalsSourceId { get; set; }

        [MaxLength(200)]
        [PlainText]
        public string Remarks { get; set; }
    }

    /*Gösterim amaçlı*/
    public class AppReportWizardSignalSourceViewModel : AppReportWizardSignalSourceModel
    {
        public Guid AppReportWizardSignalSourceId { get; set; }
        /// <summary>
        /// RequiredAttribute by default rejects an empty string as well as null.
        /// </summary>
        [Required]
        [MaxLength(16)]
        [PlainText]
        public string SignalTypeSignalName { get; set; }
        [MaxLength(16)]
        [PlainText]
        public string SignalsSourceSourceDescription { get; set; }
    }
}
