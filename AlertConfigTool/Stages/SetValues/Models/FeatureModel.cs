/*
 * Holds the bindable state of one adjustable setting: lower and higher bounds, optional maxima, a
 * selected and a minimum selected value, tick positions with their labels, a plain value, a
 * toggle, an enabled flag and a title. Every setter passes the new value and the property's name
 * to SetField, which is inherited from BaseModel. Other code listens on PropertyChanged for edits:
 * HMWModel extends this type, and SetValuesViewModel subscribes to instances of it.
 */
using Apps.MVVM;
using System.Collections.Generic;

namespace AlertConfig.Stages.SetValues.Models
{
    public class FeatureModel : BaseModel
    {
        private string _title;
        private double _higherValue, _lowerValue;
        /// <summary>
        /// These are nullable, unlike the two bounds above, so an unset value stays distinct from
        /// zero; the same holds for the two selected values on the next line.
        /// </summary>
        private double? _higherValueMax, _lowerValueMax;
        private double? _selectedValue, _minSelectedValue;
        /// <summary>
        /// Both tick collections start empty rather than null, so TicksList can be enumerated
        /// before anything is assigned, as GetRepValues does.
        /// </summary>
        private List<double> _ticksList = new List<double>();
        /// <summary>
        /// Labels are keyed by the tick value they belong to.
        /// </summary>
        private Dictionary<double, string> _ticksText = new Dictionary<double, string>();
        private double _value;
        /// <summary>
        /// IsEnabled starts true while Toggled starts false; SetValuesViewModel switches IsEnabled
        /// on the IHC activation setting according to the chosen usage.
        /// </summary>
        private bool _toggled, _isEnabled = true;
        public double HigherValue
        {
            get { return _higherValue; }
            set { SetField(ref _higherValue, value, "HigherValue"); }
        }
        public double LowerValue
        {
            get { return _lowerValue; }
            set { SetField(ref _lowerValue, value, "LowerValue"); }
        }
        public double? HigherValueMax
        {
            get { return _higherValueMax; }
            set { SetField(ref _higherValueMax, value, "HigherValueMax"); }
        }
        public double? LowerValueMax
        {
            get { return _lowerValueMax; }
            set { SetField(ref _lowerValueMax, value, "LowerValueMax"); }
        }
        public double? SelectedValue
        {
            get { return _selectedValue; }
            set { SetField(ref _selectedValue, value, "SelectedValue"); }
        }
        public List<double> TicksList
        {
            get { return _ticksList; }
            set { SetField(ref _ticksList, value, "TicksList"); }
        }
        public Dictionary<double, string> TicksText
        {
            get { return _ticksText; }
            set { SetField(ref _ticksText, value, "TicksText"); }
        }
        public double? MinSelectedValue
        {
            get { return _minSelectedValue; }
            set { SetField(ref _minSelectedValue, value, "MinSelectedValue"); }
        }
        public double Value
        {
            get { return _value; }
            set { SetField(ref _value, value, "Value"); }
        }
        public bool Toggled
        {
            get { return _toggled; }
            set { SetField(ref _toggled, value, "Toggled"); }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetField(ref _isEnabled, value, "IsEnabled"); }
        }
        
        public string Title
        {
            get { return _title; }
            set { SetField(ref _title, value, "Title"); }
        }
    }
}
