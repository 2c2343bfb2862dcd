/*
 * Holds FfsMap search filters: a user name of up to 64 characters, plus id lists for FfsMaps, key
 * names and FwVersions.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class FfsMapSearchModel
    {
        [MaxLength(64)]
        [PlainText]
        public string UserName { get; set; }
        public List<Guid> FfsMapIDs { get; set; }

        public List<Guid> FfsMapKeyNameIDs { get; set; }

        public List<Guid> FwVersionIDs { get; set; }
    }
}
