/*
 * Search result row for a key name, with inherited audit fields, its FfsMap keys and two flags
 * derived from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeyNameSearchResultModel : BaseSearchResultModel
    {
        public Guid FfsMapKeyNameId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<FfsMapKeyModel> FfsMapKey { get; set; }

        /// <summary>
        /// True if Deleted is true or any key uses this name. With Deleted null and a null key
        /// list, it gives false.
        /// </summary>
        public bool IsBlockUpdate => Deleted.GetValueOrDefault() || FfsMapKey?.Any() == true;

        public bool IsLinkedToFfsMap => FfsMapKey?.Any() == true;
    }
}
