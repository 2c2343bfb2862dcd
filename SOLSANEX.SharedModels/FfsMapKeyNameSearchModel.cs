/*
 * Filter for key-name searches: an optional plain-text user name of up to 64 characters, and
 * optional lists of key-name ids and FfsMap ids.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeyNameSearchModel
    {
        [PlainText]
        [MaxLength(64)]
        public string UserName { get; set; }

        public List<Guid> FfsMapKeyNameIDs { get; set; }
        public List<Guid> FfsMapIDs { get; set; }
    }
}
