/*
 * Runs the installation-check stage by delegating to an InstallationCheckModel built from the
 * installation-center data and this stage's report. The constructor routes the model's message,
 * last-write and next-validation events to this stage's handlers. It also mirrors the model's
 * regulation selection into EnableChecks. Entering the stage initialises the model before the base
 * entry logic runs. Leaving it has the model write its report data before the base leave result is
 * returned.
 */
using Apps;
using Apps.MVVM;
using CertificationTool.Stages.RegulationAndInstallationCheck.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CertificationTool.Stages.RegulationAndInstallationCheck.ViewModels
{
  public class InstallationCheckViewModel : StageTemplate
  {

    public InstallationCheckModel InstallationCheckModel { get; set; }
    private bool _enableChecks;
    public bool EnableChecks
    {
      get => _enableChecks;
      set => SetField(ref _enableChecks, value);
    }

    public InstallationCheckViewModel(string title, InstallationCenterData icData) : base(title, icData)
    {

      InstallationCheckModel = new InstallationCheckModel(icData, _stageReport);
      InstallationCheckModel.MessageEvent += Model_Message;
      InstallationCheckModel.LastWriteChangedEvent += Model_LastWriteChangedEvent;
      InstallationCheckModel.IsNextValidatedEvent += Model_IsNextValidatedEvent;
      InstallationCheckModel.PropertyChanged += InstallationCheckModel_PropertyChanged;
    }

    private void InstallationCheckModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only a change of SelectedRegulation matters here: checks are enabled while a regulation is
      // selected and disabled again when it is cleared to null.
      if (e.PropertyName == nameof(InstallationCheckModel.SelectedRegulation))
      {
        EnableChecks = InstallationCheckModel.SelectedRegulation != null;
      }
    }

    public override void OnEntry()
    {
      // these operation can be executed safely
      InstallationCheckModel.Init();
      base.OnEntry();
    }



    public override bool OnLeave()
    {
      //Set report data to be stored on Model.
      InstallationCheckModel.ReportData();
      return base.OnLeave();
    }


    public override Guid StageTypeId
    {
      // Looks up the stage type by the name "InstallationChecks"; if no entry matches,
      // FirstOrDefault yields Guid.Empty.
      get => _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "InstallationChecks").Select(x => x.AppReportStageTypeId).FirstOrDefault();
    }

    protected override void GUIBuilder(object sender, RoutedEventArgs e)
    {

    }

    /// <summary>
    /// Each read builds a new RelayCommand; this one passes true to CheckTests, while
    /// ClearSelectionCommand passes false.
    /// </summary>
    public ICommand CheckAllCommand { get { return new RelayCommand(param => this.InstallationCheckModel.CheckTests(true)); } }

    public ICommand ClearSelectionCommand { get { return new RelayCommand(param => this.InstallationCheckModel.CheckTests(false)); } }
  }
}
