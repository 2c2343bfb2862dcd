using System;

namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Model of ShieldProfileSearchResult
    /// Good to know that most parameters should be null if 0 for sorting in other layers
    /// </summary>
    public class ShieldProfileSearchResultModel
    {
        //+++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // please do not change Id property name since it is part of end-point definition
        // Id is Auto implementaiton of the mandatory profileId 
        // Get only properties should not have set at all they cannot be manipulated
        public Guid Id { get { return ProfileId; }  }

        /// <summary>
        /// The read-only Id mirrors this value, so setting ProfileId sets Id.
        /// </summary>
        public Guid ProfileId { get; set; }
        public string ProjectName { get; set; }
        public string ProfileName { get; set; }
        public string ProfileType { get; set; }
        public string ProfileStatus { get; set; }
        public string Manufacturer { get; set; }
        public string VehicleModel { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// The audit fields are nullable, so missing values stay null for sorting rather than
        /// defaulting.
        /// </summary>
        public Guid? CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
        public Guid? LastUpdatedBy { get; set; }
        public DateTime? LastUpdatedOn { get; set; }


        //++++++++++++
        //  string  //
        public string LastUpdatedByUserName { get; set; }
        public string CreatedByUserName { get; set; }
    }
}
