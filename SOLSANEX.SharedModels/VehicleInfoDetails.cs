/*
 * Vehicle listing record with model, manufacturer id and name, production years, country, trim,
 * engine type id and name, engine capacity, a deleted flag, and creator and updater ids, names and
 * times.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class VehicleInfoDetails
    {
        public Guid VehicleInfoId { get; set; }

        public string ModelName { get; set; }

        public Guid? ManufacturerId { get; set; }

        public string ManufacturerName { get; set; }

        /// <summary>
        /// ProductionYearBegin is a non-nullable Int16, so it always has a value and defaults to 0.
        /// Only the end year can be null.
        /// </summary>
        public Int16 ProductionYearBegin { get; set; }

        public Int16? ProductionYearEnd { get; set; }

        public string ProductionCountry { get; set; }

        public string Trim { get; set; }

        public Guid? EngineType { get; set; }

        public string EngineTypeName { get; set; }

        public int? EngineCapacity { get; set; }

        public bool IsDeleted { get; set; }

        /* COMMON MODEL PROPERTIES */
        public Guid? CreatedBy { get; set; }

        public DateTime? CreatedOn { get; set; }

        public Guid? LastUpdatedBy { get; set; }

        public DateTime? LastUpdatedOn { get; set; }


        public string LastUpdatedByUserName { get; set; }

        public string CreatedByUserName { get; set; }
    }
}
