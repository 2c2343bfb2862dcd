/*
 * Search filters for app reports: an optional serial number, user name and date bounds, plus lists
 * of ids or names, each checked by the validation attributes shown.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels {
    public class AppReportSearchModel {
        [Display(Name="SN")]
        [MaxLength(16)]
        [AlphaNumericRegx]
        public string SerialNumber { get; set; }

        [MaxLength(64)]
        [PlainText]
        public string UserName { get; set; }

        [Display(Name = "From")]
        [DataType(DataType.DateTime)]
        public DateTime? StartDateTime { get; set; }

        [Display(Name = "To")]
        [DataType(DataType.DateTime)]
        public DateTime? EndDateTime { get; set; }

        /// <summary>
        /// The id lists start null rather than empty, so code reading them must check for null
        /// before iterating.
        /// </summary>
        [Display(Name = "Product")]
        public List<Guid> ProductIdList { get; set; }

        [Display(Name = "App Type")]
        public List<Guid> AppTypeIdList { get; set; }

        [Display(Name = "Fleet")]
        public List<Guid> FleetIdList { get; set; }

        [Display(Name = "Manufacturer")]
        public List<Guid> ManufacturerIdList { get; set; }

        /// <summary>
        /// The only list here with a validator, PlainTextList; the Guid lists carry none.
        /// </summary>
        [Display(Name = "Vehicle Model")]
        [PlainTextList]
        public List<string> VehicleModelNamesList { get; set; }

        [Display(Name = "Company")]
        public List<Guid> CompanyInfoIdList { get; set; }

        [Display(Name = "Country")]
        public List<Guid> CountryIdList { get; set; }
    }
}
