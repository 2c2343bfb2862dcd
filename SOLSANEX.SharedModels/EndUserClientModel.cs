/*
 * Carries an end user's identity and contact data. Id number, full name, address and city are
 * Required, so null or empty strings fail. Phone number, country id and the email list are
 * optional.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class EndUserClientModel
    {
        [Required]
        public string IdNumber { get; set; }

        [Required]
        public string FullName { get; set; }

        public string PhoneNumber { get; set; }

        [Required]
        public string Address { get; set; }

        [Required]
        public string City { get; set; }

        public Guid? CountryId { get; set; }

        public List<CertTool.CertToolReport_EndUserEmailsModel> Emails { get; set; }
    }
}
