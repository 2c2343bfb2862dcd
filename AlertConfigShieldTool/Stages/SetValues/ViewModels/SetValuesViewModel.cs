/*
 * View model of the Set Values stage, which wraps a SetValuesModel and offers Burn and ReLoad
 * commands. ButtonsVisibility controls the button panel. Entering the stage loads the values: if
 * the load fails, the buttons stay hidden and the stage closes as ignored, and otherwise the
 * buttons are shown. Leaving the stage hides them again. The model's message, last-write and
 * next-validated events go to handlers the class inherits from StageTemplate.
 */
using AlertConfig.Stages.SetValues.Models;
using Apps;
using Apps.MVVM;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlertConfig.Stages.SetValues.ViewModels
{
    public class SetValuesViewModel : StageTemplate
    {
        private Visibility _buttonsVisibility = Visibility.Collapsed;

        public SetValuesModel SetValues { get; set; }

        public SetValuesViewModel() : base("", null) { }

        public SetValuesViewModel(string title, InstallationCenterData installationCenterData, Panel middlePanel) : base(title, installationCenterData)
        {
            _buttonsVisibility = Visibility.Collapsed;
            AlwaysEnable = true;

            // The stage report from the base class is handed to the model together with the
            // installation data.
            this.SetValues = new SetValuesModel(_stageReport, installationCenterData);
            this.SetValues.MessageEvent += Model_Message;
            this.SetValues.LastWriteChangedEvent += Model_LastWriteChangedEvent;
            this.SetValues.IsNextValidatedEvent += Model_IsNextValidatedEvent;
        }

        public ICommand BurnCommand
        {
            get { return new RelayCommand(param => this.Burn()); }
        }

        public ICommand ReLoadCommand
        {
            get { return new RelayCommand(param => this.ReLoad()); }
        }

        private void Burn()
        {
            this.SetValues.Burn();
        }

        private void ReLoad()
        {
            // The values are reloaded only after the user confirms with Yes; with No the values on
            // screen are kept.
            if (MessageBox.Show(FindResource("ReloadMsgConfig").ToString(), FindResource("ReloadConfig").ToString(), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Load();
            }
        }

        private void Load()
        {
            if (!this.SetValues.Load())
            {
                ButtonsVisibility = Visibility.Collapsed;
                // The stage ends with the ignored status when the model reports that loading
                // failed.
                Close(FinishStatus.gIgnored, false);
            }
            else
                ButtonsVisibility = Visibility.Visible;
        }

        public Visibility ButtonsVisibility { get => _buttonsVisibility; set => SetField(ref _buttonsVisibility, value); }

        public override void OnEntry()
        {
            base.OnEntry();
            Load();
        }

        public override bool OnLeave()
        {
            // The button panel sits in the shared navigation middle panel, so it is hidden every
            // time this stage is left, before the base leave logic runs.
            ButtonsVisibility = Visibility.Collapsed;
            return base.OnLeave();
        }

        public override Guid StageTypeId
        {
            get
            {
                // Looks up the stage type by the name "SetValues". FirstOrDefault gives Guid.Empty
                // when no row matches, the same value as when there are no lookup tables.
                if (_installationCenterData.LookupTables != null)
                    return _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "SetValues").Select(x => x.AppReportStageTypeId).FirstOrDefault();
                else
                    return Guid.Empty;
            }
        }

        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {

        }
    }
}
