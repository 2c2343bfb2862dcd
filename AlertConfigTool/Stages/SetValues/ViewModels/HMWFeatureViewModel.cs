/*
 * Builds the Far, Med and Near lists of default values that can be picked for an HMWModel, plus
 * matching lists for an optional second "Rep" HMWModel, and keeps each model's per-band default
 * inside those lists. The main lists come from ValidValues cut to the main LowerValue–HigherValue
 * range. Each Rep list comes from the main TicksList, bounded by the Rep's LowerValue and by the
 * main default for that band. Change events on either model rebuild the affected lists. SyncValues
 * caps the Rep range at the main range.
 */
using AlertConfig.Stages.SetValues.Models;
using System.Collections.ObjectModel;
using Apps.MVVM;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

namespace AlertConfig.Stages.SetValues.ViewModels
{
    public class HMWFeatureViewModel : BaseModel
    {
        public HMWModel HMW { get; set; }
        public HMWModel HMWRep { get; set; }
        public bool IsHMWRep { get { return this.HMWRep != null; } }

        public DefaultValues ValuesFar { get; set; } = new DefaultValues();
        public DefaultValues ValuesMed { get; set; } = new DefaultValues();
        public DefaultValues ValuesNear { get; set; } = new DefaultValues();

        public DefaultValues ValuesFarRep { get; set; } = new DefaultValues();
        public DefaultValues ValuesMedRep { get; set; } = new DefaultValues();
        public DefaultValues ValuesNearRep { get; set; } = new DefaultValues();

        public HMWFeatureViewModel()
        {

        }

        /// <summary>
        /// SetAllValues runs first because it may write the main per-band defaults, which
        /// SetAllRepValues then reads as upper bounds.
        /// </summary>
        public HMWFeatureViewModel(HMWModel hmw, HMWModel hmwRep)
        {
            HMW = hmw;
            HMWRep = hmwRep;
            HMW.PropertyChanged += HMW_PropertyChanged;
            if (HMWRep != null)
                HMWRep.PropertyChanged += HMWRep_PropertyChanged;
            SetAllValues();
            if (HMWRep != null)
            {
                SetAllRepValues();
                SyncValues();
            }
        }

        private void HMWRep_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HigherValue" || e.PropertyName == "LowerValue")
            {
                SetAllRepValues();
            }
        }

        /// <summary>
        /// A change to the main range rebuilds everything. A change to one main default rebuilds
        /// only the Rep lists, because that default bounds the matching Rep list.
        /// </summary>
        private void HMW_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HigherValue" || e.PropertyName == "LowerValue")
            {
                SetAllValues();
                if (IsHMWRep)
                {
                    SetAllRepValues();
                    SyncValues();
                }
            }

            if (e.PropertyName == "FarDefaultValue" || e.PropertyName == "MedDefaultValue" || e.PropertyName == "NearDefaultValue")
            {
                SetAllRepValues();
            }
        }

        /// <summary>
        /// Example: with a main range of 1–3 and a Rep HigherValue of 4, HigherValueMax becomes 3
        /// and HigherValue drops to 3. A Rep HigherValue of 2 is left alone.
        /// </summary>
        private void SyncValues()
        {
            HMWRep.HigherValueMax = HMW.HigherValue;
            HMWRep.LowerValueMax = HMW.LowerValue;
            if (HMWRep.HigherValue > HMW.HigherValue) HMWRep.HigherValue = HMW.HigherValue;
            if (HMWRep.LowerValue > HMW.LowerValue) HMWRep.LowerValue = HMW.LowerValue;
        }

        private void SetAllValues()
        {
            SetValues(ValuesFar, HMW.ValidValuesFar, HMW.FarDefaultValue, "Far");
            SetValues(ValuesMed, HMW.ValidValuesMed, HMW.MedDefaultValue, "Med");
            SetValues(ValuesNear, HMW.ValidValuesNear, HMW.NearDefaultValue, "Near");
            SetSelected();
        }

        private void SetAllRepValues()
        {
            if (HMWRep == null) return;
            SetRepValues(ValuesFarRep, HMW.ValidValuesFar, HMWRep.FarDefaultValue, HMW.FarDefaultValue, "Far");
            SetRepValues(ValuesMedRep, HMW.ValidValuesMed, HMWRep.MedDefaultValue, HMW.MedDefaultValue, "Med");
            SetRepValues(ValuesNearRep, HMW.ValidValuesNear, HMWRep.NearDefaultValue, HMW.NearDefaultValue, "Near");
        }

        /// <summary>
        /// The default is clamped to the range, not to the filtered list, so a range of 1–2 turns a
        /// default of 2.5 into 2. An unset default becomes the first kept value. With nothing kept,
        /// the band is disabled and its default is left untouched.
        /// </summary>
        private void SetValues(DefaultValues defValues, List<double> validVals, double? selectedValue, string prop)
        {
            var vals = defValues.Values;
            vals.Clear();
            foreach (var item in validVals)
            {
                if (item < HMW.LowerValue || item > HMW.HigherValue)
                    continue;
                vals.Add(item);
            }

            defValues.IsEnable = vals.Count > 0;
            if (selectedValue.HasValue && vals.Count > 0)
            {
                var val = selectedValue.Value;
                if (val < HMW.LowerValue)
                {
                    SetValue(HMW, HMW.LowerValue, prop);
                }
                else if (val > HMW.HigherValue)
                    SetValue(HMW, HMW.HigherValue, prop);
                else
                    SetValue(HMW, val, prop);
            }

            if (!selectedValue.HasValue && vals.Count > 0)
                SetValue(HMW, vals[0], prop);
        }

        private void SetRepValues(DefaultValues defValues, List<double> validVals, double? selValueRep, double? selVal, string prop)
        {
            // hRep is the smaller of the main default and the Rep HigherValue, so 1.5 and 2 give
            // 1.5. With no main default it is the last valid value.
            double hRep = !selVal.HasValue ? validVals.Last() : selVal < HMWRep.HigherValue ? selVal.Value : HMWRep.HigherValue;

            // filter valid rep values
            var vals = defValues.Values;
            vals.Clear();
            // A Rep band is offered only while the main band has a value inside the main range.
            if (validVals.Any(x => x >= HMW.LowerValue && x <= HMW.HigherValue))
            {
                foreach (var item in HMW.TicksList)
                {
                    if (item < HMWRep.LowerValue || item > hRep)
                        continue;
                    vals.Add(item);
                }
            }

            defValues.IsEnable = vals.Count > 0;
            if (selValueRep.HasValue && vals.Count > 0)
            {
                // Unlike SetValues, this clamps to the first and last kept ticks, so an
                // out-of-range Rep default moves to the nearest end of the list.
                var selValRep = selValueRep < vals.First() ? vals.First() : (selValueRep > vals.Last() ? vals.Last() : selValueRep);
                SetValue(HMWRep, selValRep, prop);
            }

            if (!selValueRep.HasValue && vals.Count > 0)
                SetValue(HMWRep, vals[0], prop);
        }

        /// <summary>
        /// SelectedValue 1, 2 and 3 pair with Near, Med and Far, and a selection on a disabled band
        /// moves to a neighbour. The checks run once, in order, so with every band disabled a
        /// selection of 1 goes to 3 and then to 1.
        /// </summary>
        private void SetSelected()
        {
            if (!ValuesNear.IsEnable && HMW.SelectedValue == 1)
                HMW.SelectedValue = ValuesMed.IsEnable ? 2 : 3;
            if (!ValuesMed.IsEnable && HMW.SelectedValue == 2)
                HMW.SelectedValue = ValuesNear.IsEnable ? 1 : 3;
            if (!ValuesFar.IsEnable && HMW.SelectedValue == 3)
                HMW.SelectedValue = ValuesMed.IsEnable ? 2 : 1;
        }

        private void SetValue(FeatureModel model, double? val, string prop)
        {
            // Targets the property named prop plus "DefaultValue", so "Far" sets FarDefaultValue.
            // This lets one routine serve all three bands.
            model.GetType().GetProperty(prop + "DefaultValue").SetValue(model, val);
        }
    }

    public class DefaultValues : BaseModel
    {
        public ObservableCollection<double> Values { get; set; } = new ObservableCollection<double>();

        private bool _isEnable;
        public bool IsEnable { get { return _isEnable; } set { SetField(ref _isEnable, value); } }
    }
}
