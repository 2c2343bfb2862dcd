/*
 * Status type record whose three flags compare Name with members of SystemStatusTypes, ignoring
 * letter case.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class SystemStatusTypeModel
    {
        public Guid SystemStatusTypeId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsRMA
        {
            get
            {
                // Returns false for a null or empty Name. Otherwise both sides are lowercased, so
                // "rma", "Rma" and "RMA" all match RMA.
                if (string.IsNullOrEmpty(Name))
                    return false;
                return Name.ToLower().Equals(SystemStatusTypes.RMA.ToString().ToLower());
            }
        }
        public bool IsRegulation
        {
            get
            {
                // Uses the same case-insensitive match against Regulation, and an empty Name gives
                // false.
                if (string.IsNullOrEmpty(Name))
                    return false;
                return Name.ToLower().Equals(SystemStatusTypes.Regulation.ToString().ToLower());

            }
        }
        public bool IsBlocked
        {
            get
            {
                // Same again, against Blocked.
                if (string.IsNullOrEmpty(Name))
                    return false;
                return Name.ToLower().Equals(SystemStatusTypes.Blocked.ToString().ToLower());
            }
        }
    }
}
