/*
 * Filter set for searching status logs: a single log id, a serial number, a user name, four Guid
 * id lists, an optional date range and a history switch.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class SystemStatusSearchModel
    {
        public bool IsIncludeAllHistory { get; set; }

        public Guid? SystemStatusLogId { get; set; }

        /// <summary>
        /// Capped at 20 characters, the same length log models accept.
        /// </summary>
        [AlphaNumericRegx]
        [MaxLength(20)]
        public string SerialNumber { get; set; }

        [PlainText]
        [MaxLength(64)]
        public string UserName { get; set; }

        /// <summary>
        /// Each id list is null until assigned, so no list carries a default filter.
        /// </summary>
        public List<Guid> SystemStatusTypeIDs { get; set; }
        public List<Guid> ProductIDs { get; set; }
        public List<Guid> CompanyIDs { get; set; }
        public List<Guid> CounrtyIDs { get; set; }

        public DateTime? FromDate { get; set; }

        public DateTime? ToDate { get; set; }
    }
}
