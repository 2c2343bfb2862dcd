/*
 * Holds three option lists for an FfsMap search: FfsMap entries, key names and FwVersion entries.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class FfsMapSearchInitViewModel
    {
        public List<SelectListItemModel> FfsMapListItems { get; set; }

        public List<SelectListItemModel> FfsMapKeyNameListItems { get; set; }

        public List<SelectListItemModel> FwVersionListItems { get; set; }
    }
}
