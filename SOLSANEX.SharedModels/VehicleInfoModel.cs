/*
 * Vehicle record with ids, model name, production years, width, engine capacity and type, country,
 * picture path and trim. Speed, the right and left blinkers, wipers, high beam and brake each have
 * an analog bool and a description. Speed also has SpeedAnalogVss and a picture path, and IHC has
 * an availability bool, a description and a picture path. Manufacturer and ProductionCountry hold
 * the related records next to their ids.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class VehicleInfoModel
    {

        public Guid VehicleInfoId { get; set; }

        public Guid? ManufacturerId { get; set; }

        public string ModelName { get; set; }

        /// <summary>
        /// The begin year is non-nullable and defaults to 0, while the end year may be null.
        /// </summary>
        public Int16 ProductionYearBegin { get; set; }

        public Int16? ProductionYearEnd { get; set; }

        /// <summary>
        /// Nullable, so an unknown width stays null rather than reading as 0.
        /// </summary>
        public float? VehicleWidth { get; set; }

        public int? EngineCapacity { get; set; }

        public Guid? EngineType { get; set; }

        public Guid? ProductionCountryId { get; set; }

        public string VehiclePictureGeneralPath { get; set; }

        public bool IsSpeedAnalog { get; set; }

        public int? SpeedAnalogVss { get; set; }

        public string SpeedAnalogDescription { get; set; }

        public string SpeedAnalogPicturePath { get; set; }

        public bool IsBlinkerRightAnalog { get; set; }

        public string BlinkerRightAnalogDescription { get; set; }

        public bool IsBlinkerLeftAnalog { get; set; }

        public string BlinkerLeftAnalogDescription { get; set; }

        public bool IsWipersAnalog { get; set; }

        public string WipersAnalogDescription { get; set; }

        public bool IsHighBeamAnalog { get; set; }

        public string HighBeamAnalogDescription { get; set; }

        public bool IsBrakeAnalog { get; set; }

        public string BrakeAnalogDescription { get; set; }

        public bool IsIHCAvailable { get; set; }

        public string Ihcdescription { get; set; }

        public string IhcpicturePath { get; set; }

        public string Trim { get; set; }

        /* 
         * NAVIGATION FIELDS:
         */
        public VehicleManufacturerModel Manufacturer { get; set; }

        public CountryModel ProductionCountry { get; set; }
    }
}
