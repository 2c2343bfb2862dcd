/*
 * Turns a FeatureModel's tick list into labelled choices for the view. It keeps the model's
 * SelectedValue inside the model's range, and rebuilds both whenever LowerValue or HigherValue
 * changes.
 */
using AlertConfig.Stages.SetValues.Models;
using System.Collections.ObjectModel;
using Apps.MVVM;
using System.ComponentModel;

namespace AlertConfig.Stages.SetValues.ViewModels
{
    public class RangeFeatureViewModel : BaseModel
    {
        private bool _isEnabledValues = true;
        private bool _isEnabled = true;

        public FeatureModel Model { get; set; }
        public bool IsEnabledValues { get { return this._isEnabledValues; } set { SetField(ref _isEnabledValues, value); } }
        public bool IsEnabled { get { return this._isEnabled; } set { SetField(ref _isEnabled, value); } }
        public ObservableCollection<TextValuePair<double>> Values { get; set; } = new ObservableCollection<TextValuePair<double>>();

        public RangeFeatureViewModel(FeatureModel featureModel)
        {
            this.Model = featureModel;
            this.Model.PropertyChanged += this.Model_PropertyChanged;
            this.SetValues();
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HigherValue" || e.PropertyName == "LowerValue")
                this.SetValues();
        }

        /// <summary>
        /// Keeps the ticks inside LowerValue–HigherValue and at or above MinSelectedValue, labelled
        /// from TicksText or with the number itself. Example: ticks 0,1,2,3 with range 1–3 and a
        /// minimum of 2 give choices 2 and 3.
        /// </summary>
        private void SetValues()
        {
            double? val = this.Model.SelectedValue;
            this.Values.Clear();
            foreach (double item in this.Model.TicksList)
            {
                if (item < this.Model.LowerValue || item > this.Model.HigherValue)
                    continue;

                if (this.Model.MinSelectedValue.HasValue && item < this.Model.MinSelectedValue.Value)
                {
                    continue;
                }

                this.Values.Add(new TextValuePair<double>(this.Model.TicksText.ContainsKey(item) ? this.Model.TicksText[item] : item.ToString(), item));
            }

            this.IsEnabledValues = this.Values.Count > 0;

            // The clamp uses the range, not MinSelectedValue. An unset selection becomes the first
            // choice, so 2 in the example above. If there are no choices, the selection is not
            // touched.
            if (val.HasValue && this.Values.Count > 0)
            {
                var valTemp = val.Value;
                if (valTemp < this.Model.LowerValue)
                {
                    this.Model.SelectedValue = this.Model.LowerValue;
                }
                else if (valTemp > this.Model.HigherValue)
                    this.Model.SelectedValue = this.Model.HigherValue;
                else
                    this.Model.SelectedValue = valTemp;
            }

            if (!val.HasValue && this.Values.Count > 0)
                this.Model.SelectedValue = this.Values[0].Value;
        }
    }
}
