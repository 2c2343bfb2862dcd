/*
 * Initial state for the report search: product and company choice lists, with filtering by the
 * user's company switched on by default.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class AppReportSvtInitModel
    {
        public AppReportSvtInitModel()
        {
            IsFilterReportsByUserCompany = true;
            ProductListItems = new List<SelectListItemModel>();
            CompanyListItems = new List<SelectListItemModel>();
        }
        public bool IsFilterReportsByUserCompany { get; set; }
        public List<SelectListItemModel> ProductListItems { get; set; }
        public List<SelectListItemModel> CompanyListItems { get; set; }
    }
}
