using System;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Site Model which takes properties from SQL tbl Sites
    /// </summary>
    public class SiteModel
    {
        /// <summary>
        /// Nested Company and Country can be null.
        /// </summary>
        public Guid SitesId { get; set; }
        public CompanyModel Company { get; set; }
        public string SiteName { get; set; }
        public CountryModel Country { get; set; }
        public string Email { get; set; }
    }
}
