/*
 * Extends the single-setting model with three lists of valid values (near, medium and far), an
 * optional default for each list, and a threshold. It adds two queries. GetRepValues selects the
 * ticks of another model that fall between this model's lower bound and a ceiling taken from the
 * selection. GetDefaultValues builds a three-item default list and falls back to an end of a
 * valid-value list wherever no default is set.
 */
using System.Collections.Generic;
using System.Linq;

namespace AlertConfig.Stages.SetValues.Models
{
    public class HMWModel : FeatureModel
    {
        /// <summary>
        /// The lists have no initializer, so they stay null until assigned; GetDefaultValues reads
        /// a list whenever the matching default is null.
        /// </summary>
        private List<double> _validValuesNear, _validValuesMed, _validValuesFar;
        private double? _nearDefaultValue, _medDefaultValue, _farDefaultValue;
        private double _repThreshold;

        public List<double> ValidValuesNear
        {
            get { return _validValuesNear; }
            set { SetField(ref _validValuesNear, value, "ValidValuesNear"); }
        }

        public List<double> ValidValuesMed
        {
            get { return _validValuesMed; }
            set { SetField(ref _validValuesMed, value, "ValidValuesMed"); }
        }

        public List<double> ValidValuesFar
        {
            get { return _validValuesFar; }
            set { SetField(ref _validValuesFar, value, "ValidValuesFar"); }
        }

        public double? NearDefaultValue
        {
            get { return _nearDefaultValue; }
            set { SetField(ref _nearDefaultValue, value, "NearDefaultValue"); }
        }
        public double? MedDefaultValue
        {
            get { return _medDefaultValue; }
            set { SetField(ref _medDefaultValue, value, "MedDefaultValue"); }
        }
        public double? FarDefaultValue
        {
            get { return _farDefaultValue; }
            set { SetField(ref _farDefaultValue, value, "FarDefaultValue"); }
        }
        public double RepThreshold
        {
            get { return _repThreshold; }
            set { SetField(ref _repThreshold, value, "RepThreshold"); }
        }

        /// <summary>
        /// Returns the ticks of hmw that lie between this model's LowerValue and a ceiling, or an
        /// empty list when no entry of validVals falls inside hmw's own range. Example: LowerValue
        /// 0.5, HigherValue 2.5, selVal 1.8 and hmw ticks 0.5, 1.0, 1.5, 2.0 give a ceiling of 1.8
        /// and the result 0.5, 1.0, 1.5.
        /// </summary>
        public List<double> GetRepValues(FeatureModel hmw, List<double> validVals, double? selVal)
        {
            // With no selection, the ceiling is the last valid value, and Last throws on an empty
            // validVals. Otherwise the ceiling is the smaller of the selection and this model's
            // HigherValue.
            double max;
            if (selVal == null)
                max = validVals.Last();
            else
                max = selVal < HigherValue ? selVal.Value : HigherValue;
            var list = new List<double>();
            // Check that validVals is bigger or equal to the Nominal range in order to show 
            // values, we won't check every element because already preparetd by the developers
            if (validVals.Any(x => x >= hmw.LowerValue && x <= hmw.HigherValue))
            {
                foreach (var val in hmw.TicksList)
                {
                    // The lower limit comes from this model, while the ticks and the range test
                    // above come from hmw; both ends of the range are inclusive.
                    if (val >= LowerValue && val <= max)
                        list.Add(val);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns three values in near, medium, far order.
        /// </summary>
        public List<double> GetDefaultValues()
        {
            var def = new List<double>();
            if (NearDefaultValue != null)
                def.Add(NearDefaultValue.Value);
            else
                def.Add(ValidValuesNear.Last());

            if (MedDefaultValue != null)
                def.Add(MedDefaultValue.Value);
            else
            {
                // With no medium default, the medium value is the first valid medium value when a
                // near default exists, and the last one otherwise. Example: no near or medium
                // default, near list 0.6, 0.8, 1.0, medium list 1.2, 1.6 and far default 2.1 give
                // 1.0, 1.6, 2.1.
                if(NearDefaultValue != null)
                    def.Add(ValidValuesMed.First());
                else
                    def.Add(ValidValuesMed.Last());
            }
            if (FarDefaultValue != null)
                def.Add(FarDefaultValue.Value);
            else
                def.Add(ValidValuesFar.First());

            return def;
        }
    }
}
