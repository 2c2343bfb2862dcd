/*
 * Bindable data for one adjustable feature: a numeric value, the tick positions and labels for it,
 * an on/off toggle, an enabled flag (true by default) and a title. Every setter goes through
 * SetField, so only replacing a tick list or label dictionary is seen; adding to or removing from
 * the existing collection goes through no setter.
 */
using Apps;
using Apps.MVVM;
using System.Collections.Generic;

namespace AlertConfig.Stages.SetValues.Models
{

    public class FeatureModel : BaseModel
    {
        private List<double> _ticksList = new List<double>();
        private Dictionary<double, string> _ticksText = new Dictionary<double, string>();

        private double _value;
        private bool _toggled;
        private bool _isEnabled = true;
        private string _title;

        public List<double> TicksList { get => _ticksList; set => SetField(ref _ticksList, value); }
        public Dictionary<double, string> TicksText { get => _ticksText; set => SetField(ref _ticksText, value); }

        public double Value { get => _value; set => SetField(ref _value, value); }
        public bool Toggled { get => _toggled; set => SetField(ref _toggled, value); }
        public bool IsEnabled { get => _isEnabled; set => SetField(ref _isEnabled, value); }
        public string Title { get => _title; set => SetField(ref _title, value); }
    }
}
