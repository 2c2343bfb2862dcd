/*
 * Defines a full company record, with contact email, logo, an optional country id, the nested
 * country and the list of sites. A lighter item form holds only the company id and name.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class CompanyModel
    {
        public Guid CompanyInfoId { get; set; }

        public string CompanyName { get; set; }

        public Guid? CountryId { get; set; }
        public string ContactEmail { get; set; }
        public string Logo { get; set; }

        public CountryModel Country { get; set; }
        public List<SiteModel> Sites { get; set; }
    }

    public class CompanyItemModel
    {
        public Guid CompanyInfoId { get; set; }

        public string CompanyName { get; set; }
    }
}
