/*
 * Supplies two option lists for the search form, FfsMaps and key names, as SelectListItemModel
 * entries.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class FfsMapKeyNameSearchInitViewModel
    {
        public List<SelectListItemModel> FfsMapListItems { get; set; }
        public List<SelectListItemModel> FfsMapKeyNameListItems { get; set; }
    }
}
