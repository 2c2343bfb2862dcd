/*
 * Defines a continent, a full country record and a short country item of id and name. The country
 * record links to its continent both by the optional ContinentId and by a nested ContinentModel.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class ContinentModel
    {
        /// <summary>
        /// Unlike the country id, this continent id is nullable.
        /// </summary>
        public Guid? ContinentsId { get; set; }

        public string ContinentName { get; set; }
    }

    public class CountryModel
    {
        public Guid CountriesId { get; set; }

        public string CountryName { get; set; }

        public Guid? ContinentId { get; set; }

        public string CountryPhonePrefix { get; set; }

        public string IsoCountryCode { get; set; }

        public int? RegionCode { get; set; }

        public int? CountryCode { get; set; }
        /// <summary>
        /// SpeedFormat, MeasurmentUnit and DrivingSide are free strings with no validation
        /// attributes.
        /// </summary>
        public string SpeedFormat { get; set; }
        public string MeasurmentUnit { get; set; }
        public Guid? EulaversionId { get; set; }
        public string DrivingSide { get; set; }

        public ContinentModel Continent { get; set; }
    }

    public class CountryItemModel
    {
        public Guid CountriesId { get; set; }

        public string CountryName { get; set; }
    }
}
