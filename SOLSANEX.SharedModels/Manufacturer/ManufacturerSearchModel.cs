/*
 * Search request by a list of manufacturer ids, a full search row with audit ids, dates and user
 * names, and a shorter detail view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels.Manufacturer
{
    public class ManufacturerSearchModel
    {
        /// <summary>
        /// No default, so the id list is null unless the caller sets it.
        /// </summary>
        public List<Guid> manufacturerIDs { get; set; }
    }

    public class ManufacturerSearchResultModel
    {
        public Guid Id { get; set; }
        public string ManufacturerName { get; set; }
        public string ManufacturerLogoPath { get; set; }
        /// <summary>
        /// Deleted is nullable, so a row can carry no deleted flag at all, which is distinct from
        /// false.
        /// </summary>
        public Boolean? Deleted { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? LastUpdatedBy { get; set; }
        public DateTime? LastUpdatedOn { get; set; }
        public string LastUpdatedByUserName { get; set; }
        public string CreatedByUserName { get; set; }
    }

    public class ManufacturerDetailsModel
    {
        public Guid ManufacturerID { get; set; }
        public string ManufacturerName { get; set; }
        public string ManufacturerLogoPath { get; set; }
        public Boolean? Deleted { get; set; }
        public string LastUpdatedByUserName { get; set; }
        public DateTime? LastUpdatedOn { get; set; }
    }

}
