/*
 * Keeps the list of chosen output warnings for the IHC usage setting and decides which further
 * warnings may be added. A supported warning is offered only if its Warning value is not already
 * chosen. Once one warning exists, a warning is also offered only if its IsStandAlone flag matches
 * that of the first chosen warning. Every edit to the Warnings collection raises a change of
 * CanAddWarning so that bound controls refresh.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Apps.MVVM;
using System.Collections.Specialized;
using SOLSANEX.SharedModels.AppSettings;

namespace AlertConfig.Stages.SetValues.Models
{
    public class IHCOutputModel : BaseModel
    {  
        private string _usage;
        public bool CanAddWarning
        {
            get
            {
                // True only when at least one warning is still offered and the count is below
                // MaxNumberOfWarnings, which defaults to 0 and blocks adding until it is set.
                return GetAvailableWarnings().Count > 0 && this.Warnings.Count < MaxNumberOfWarnings;
            }
        }

        public int MaxNumberOfWarnings { get; set; }
        public string Usage
        {
            get { return _usage; }
            set { SetField(ref _usage, value, "Usage"); }
        }

        public List<IHCOutputWarning> SupportedWarnings { get; set; }
        public List<IHCOutputWarning> GetAvailableWarnings()
        {
            // Without a supported list nothing is offered, so CanAddWarning stays false.
            if (SupportedWarnings == null)
                return new List<IHCOutputWarning>();

            var availableWarnings = SupportedWarnings
                .Where(x => !Warnings.Any(y => y.SelectedWarning.Warning == x.Warning))
                .ToList();

            // The first chosen warning fixes the IsStandAlone kind, so the list offers only
            // warnings of that same kind.
            if (Warnings.Count > 0)
                availableWarnings = availableWarnings.Where(x => x.IsStandAlone == Warnings[0].SelectedWarning.IsStandAlone).ToList();

            return availableWarnings;
        }
        public ObservableCollection<string> Usages { get; } =
            new ObservableCollection<string>() { "IHC", "none" };

        public ObservableCollection<IHCOutputWarningModel> Warnings { get; } =
            new ObservableCollection<IHCOutputWarningModel>();
        public IHCOutputModel()
        {
            Warnings.CollectionChanged += new NotifyCollectionChangedEventHandler(Warnings_CollectionChanged);
        }

        void Warnings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            OnPropertyChanged("CanAddWarning");
        }

       
    }
}
