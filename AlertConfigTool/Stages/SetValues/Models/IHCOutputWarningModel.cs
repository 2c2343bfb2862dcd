/*
 * Edits one output warning's signal pattern: continuous, or patterned with a duration and on/off
 * times chosen from preset lists. The constructor adds any missing incoming value to those lists.
 * It then subscribes to its own change events before assigning values, so On and Off changes
 * re-derive Type, and other changes re-raise Display and IsValid. AcceptChanges snapshots the
 * three timings, and CancelChanges restores them through the setters. ToString emits one brace
 * group per signal.
 */
using Apps.MVVM;
using SOLSANEX.SharedModels.AppSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AlertConfig.Stages.SetValues.Models
{
    public class IHCOutputWarningModel : BaseModel
    {
        private IHCOutputWarning _selectedWarning;
        private TextValuePair<double> _duration;
        private double _on;
        private double _off;
        private double _durationPrev;
        private double _onPrev;
        private double _offPrev;
        private string _type;
        private bool _isPatterned;

        public List<double> OnOffList { get; set; }

        public List<TextValuePair<double>> Durations { get; set; }

        public IHCOutputWarning SelectedWarning
        {
            get
            {
                return _selectedWarning;
            }
            set
            {
                SetField(ref _selectedWarning, value);
            }
        }

        public List<IHCOutputWarning> AvailableWarnings { get; set; }

        public List<string> Types { get; set; } = new List<string> { "Continuous", "Patterned" };

        public bool AllowEdit { get; set; } = true;

        public bool IsPatterned
        {
            get
            {
                return _isPatterned;
            }
            set
            {
                SetField(ref _isPatterned, value);
            }
        }

        public double Duration
        {
            get
            {
                return _duration.Value;
            }
            set
            {
                // Single throws unless exactly one preset has this value, which is why the
                // constructor adds an unlisted incoming duration to Durations first; 0 maps to the
                // first entry.
                _duration = Durations.Single(x => x.Value == value);
                OnPropertyChanged();
            }
        }

        public double On
        {
            get
            {
                return _on;
            }
            set
            {
                SetField(ref _on, value);
            }
        }

        public double Off
        {
            get
            {
                return _off;
            }
            set
            {
                SetField(ref _off, value);
            }
        }

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;

                // Choosing Continuous blanks the label of the zero-duration entry and zeroes the
                // timings; choosing anything else relabels that entry "Effective" and keeps the
                // timings.
                if (value == "Continuous")
                {
                    Durations[0].Text = "";
                    Duration = 0;
                    On = 0;
                    Off = 0;
                    IsPatterned = false;
                } 
                else
                {
                    Durations[0].Text = "Effective";
                    IsPatterned = true;
                }

                OnPropertyChanged();
            }
        }

        public IHCOutputWarningModel(double duration, double on, double off)
        {
            // Index 0 holds value 0, the entry that Type relabels, followed by 1000 to 4000 in
            // steps of 500, seven more entries.
            Durations = new List<TextValuePair<double>>() { new TextValuePair<double>("Effective", 0) };
            for (double d = 1000; d <= 4000; d += 500)
            {
                Durations.Add(new TextValuePair<double>(d.ToString(), d));
            }

            OnOffList = new List<double>() { 300, 500, 1000, 1500, 2000 };

            // An incoming duration outside the presets, e.g. 2200, is inserted and the list
            // re-sorted by value so it lands between 2000 and 2500.
            if (!Durations.Any(x => x.Value == duration))
            {
                Durations.Add(new TextValuePair<double>(duration.ToString(), duration));
                Durations = Durations.OrderBy(x => x.Value).ToList();
            }

            if (!OnOffList.Any(x => x == on) && on != 0)
            {
                OnOffList.Add(on);
            }

            if (!OnOffList.Any(x => x == off) && off != 0)
            {
                OnOffList.Add(off);
            }
            OnOffList.Sort();

            // Subscribing before the assignments below lets setting On and Off pick Type; Type is
            // first reset to Continuous, which zeroes everything, and then the real values are
            // applied.
            PropertyChanged += Warning_PropertyChanged;
            Type = "Continuous";
            Duration = duration; 
            On = on; 
            Off = off;
        }

        public string Display
        {
            get
            {
                return SelectedWarning.Warning + " " + (_isPatterned ? "Patterned (Duration: " + _duration.Text + ",  On: " + On.ToString() + ",  Off: " + Off.ToString() + ")" : "Continuous");
            }
        }

        private void Warning_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Display and IsValid are skipped here because raising them re-enters this handler.
            if (e.PropertyName != "Display" && e.PropertyName != "IsValid")
            {
                OnPropertyChanged("Display");
                OnPropertyChanged("IsValid");
            }

            if (e.PropertyName == "On" || e.PropertyName == "Off")
            {
                // Both zero means continuous; any nonzero on or off time switches to Patterned.
                if (On == 0 && Off == 0)
                    Type = "Continuous";
                else
                    Type = "Patterned";
            }
        }

        public override void AcceptChanges()
        {
            _durationPrev = Duration;
            _onPrev = On;
            _offPrev = Off;
        }

        public override void CancelChanges()
        {
            Duration = _durationPrev;
            On = _onPrev;
            Off = _offPrev;
        }

        public bool IsValid
        {
            get
            {
                // A patterned warning needs both On and Off above zero; a continuous one only
                // needs a selected warning.
                return SelectedWarning != null && (!_isPatterned || (_isPatterned && On > 0 && Off > 0));
            }
        }

        public override string ToString()
        {
            string ret = "";
            foreach (string sig in SelectedWarning.Signals)
            {
                // Example: signals A and B with duration 1000, on 300, off 500 give
                // {A,1000,300,500},{B,1000,300,500}.
                ret += "{" + sig + "," + Duration.ToString() + "," + On.ToString() + "," + Off.ToString() + "},";
            }

            // Drops the trailing comma; this needs at least one signal, since an empty result
            // gives Substring a negative length.
            return ret.Substring(0, ret.Length - 1);
        }
    }
}
