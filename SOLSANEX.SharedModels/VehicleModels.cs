/*
 * Data shapes for vehicles: a search filter, manufacturer records, links and templates tying a
 * vehicle to CAN wiring and pictures, a signal profile with one CAN message per signal, and
 * vehicle types built from a category and optional subcategory. VehicleTypeModel holds the only
 * logic, a display name it builds once from the category names and then caches.
 */
using SOLSANEX.Model.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
	public class VehicleSearchModel
	{
		public Guid? VehicleInfoId { get; set; }
		/// <summary>
		/// Manufacturer ids are the only required filter; every other criterion is nullable or a
		/// list with no default and may be left out.
		/// </summary>
		[Required]
		[Display(Name = "Manufacturer")]
		public List<Guid> ManufacturerIdList { get; set; }
		[Display(Name = "Vehicle Model")]
		public List<string> VehicleModelNamesList { get; set; }
		[Display(Name = "Prod Country")]
		public List<Guid> ProductionCountryIdList { get; set; }
		[Display(Name = "Engine Type")]
		public List<Guid> EngineTypeIdList { get; set; }
		public short? ProductionYearBegin { get; set; }
		public short? ProductionYearEnd { get; set; }
		[Display(Name = "User Name")]
		[PlainText]
		public string UserName { get; set; }
		/// <summary>
		/// From and To are separately nullable, so a search may carry one, both or neither.
		/// </summary>
		[DataType(DataType.DateTime)]
		[Display(Name = "From")]
		public DateTime? StartDateTime { get; set; }
		[DataType(DataType.DateTime)]
		[Display(Name = "To")]
		public DateTime? EndDateTime { get; set; }
		public bool IsUserTempVehicleManager { get; set; }
		[PlainText]
		public string TempManufacturerName { get; set; }
	}
	public class VehicleManufacturerModel
	{
		public Guid VehiclesManufacturerId { get; set; }
		public string ManufacturerName { get; set; }
		public CountryModel Country { get; set; }
		public string ManufacturerLogoPath { get; set; }
	}
	public class VehicleManufacturerItemModel
	{
		public Guid VehiclesManufacturerId { get; set; }
		public string ManufacturerName { get; set; }
	}
	public class vehicleProfileLinkModel
	{
		public Guid vehicleProfileLinkID { get; set; }
		public VehicleInfoModel VehicleInfo { get; set; }
		public VehicleSignalProfileModel VehicleSignalProfile { get; set; }
		public string CanWiresDescription { get; set; }
		public string CanLowWireDescription { get; set; }
		public string CanHighWireDescription { get; set; }
	}
	public class VehicleProfileTemplateModel
	{
		public Guid VehicleProfileTemplateId { get; set; }
		public Guid VehicleInfoId { get; set; }
		public string CanWiresDescription { get; set; }
		public string CanLowWireDescription { get; set; }
		public string CanHighWireDescription { get; set; }
		public VehicleInfoModel VehicleInfo { get; set; }
		public List<VehicleProfileTemplatePictureModel> VehicleProfileTemplatePicture { get; set; }
	}

	public class VehicleProfileTemplatePictureModel
	{
		public Guid VehicleProfileTemplatePictureId { get; set; }
		public Guid VehicleProfileTemplateId { get; set; }
		public Guid PictureTypeId { get; set; }
		public string PictureUrl { get; set; }
		public PictureTypeModel PictureType { get; set; }
	}
	public class PictureTypeModel
	{
		public Guid PictureTypeId { get; set; }
		public string PictureName { get; set; }
	}
	public class VehicleSignalProfileModel
	{
		public Guid vehicleSignalsProfileID { get; set; }
		public CanMessageModel SpeedCanMessage { get; set; }
		public CanMessageModel BinkerRightCanMessage { get; set; }
		public CanMessageModel BinkerLeftCanMessage { get; set; }
		public CanMessageModel BrakeCanMessage { get; set; }
		public CanMessageModel HighBeamCanMessage { get; set; }
		public CanMessageModel WipersCanMessage { get; set; }
		/// <summary>
		/// CanHighODBIIPin and CanLowODBIIPin are plain ints, so both read 0 when unset.
		/// </summary>
		public int CanHighODBIIPin { get; set; }
		public int CanLowODBIIPin { get; set; }
		public SignalCommunicationBusTypeModel CommunicationBusModel { get; set; }
		public CanBaudrateModel CanBaudrate { get; set; }
		public String Description { get; set; }
	}
	public class VehicleTypeModel
	{
		/// <summary>
		/// Cache for DisplayName; null means the name is rebuilt from the categories on the next
		/// read.
		/// </summary>
		private string _displayName;
		public Guid VehicleTypeId { get; set; }
		/// <summary>
		/// Builds the name once: category name, then " - " and the subcategory name if a
		/// subcategory exists, e.g. Truck and Heavy give "Truck - Heavy", Truck alone gives
		/// "Truck". The result is cached, so later changes to either category do not show until the
		/// setter writes null. Reading it before any set needs VehicleTypeCateg to be non-null.
		/// </summary>
		public string DisplayName
		{
			get
			{
				if (_displayName == null)
				{
					_displayName = VehicleTypeCateg.Name;
					if (VehicleTypeSubCateg != null)
					{
						_displayName += " - " + VehicleTypeSubCateg.Name;
					}
				}
				return _displayName;
			}
			set
			{
				// A set value wins over the built name; setting null makes the next read build it
				// again.
				_displayName = value;
			}
		}
		public VehicleTypeCategModel VehicleTypeCateg { get; set; }
		public VehicleTypeSubCategModel VehicleTypeSubCateg { get; set; }
		public String Description { get; set; }
	}
	public class VehicleTypeCategModel
	{
		public Guid VehicleTypeCategId { get; set; }
		public String Name { get; set; }
	}
	public class VehicleTypeSubCategModel
	{
		public Guid VehicleTypeSubCategId { get; set; }
		public String Name { get; set; }
	}
}
