/*
 * Backs a table of the units of one shield profile, along with the unit position choices offered
 * for it. When the profile type name is CloneToolProfile or RegulationProfile, the position list
 * is cut down to the entries whose text is master.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileUnitTblModel
    {
        public Guid ShieldProfileId { get; set; }

        public string ShieldProfileName { get; set; }

        public string ShieldProfileTypeName { get; set; }

        public bool IsMasterPositionOnly
        {
            get
            {
                bool s = false;
                if (!string.IsNullOrEmpty(ShieldProfileTypeName))
                {
                    // Equals is case-sensitive, so regulationprofile yields false and the full
                    // list is kept.
                    s = this.ShieldProfileTypeName.Equals("CloneToolProfile") || this.ShieldProfileTypeName.Equals("RegulationProfile");
                }
                return s;
            }
        }

        private List<SelectListItemModel> _unitPositionListItems = new List<SelectListItemModel>();

        public List<SelectListItemModel> UnitPositionListItems
        {
            get
            {
                if (IsMasterPositionOnly)
                {
                    // The filtered list replaces the backing field, so non-master items stay gone
                    // on later reads. Text is lowered before comparing, so Master also passes.
                    _unitPositionListItems = _unitPositionListItems.Where(x => x.Text.ToLower().Equals("master")).ToList();
                }
                return _unitPositionListItems;
            }
            set
            {
                _unitPositionListItems = value;
            }
        }

        public List<ShieldProfileUnitTblRowModel> Units { get; set; }
    }
}
