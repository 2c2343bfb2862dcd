/*
 * Starts the peripherals tool and sets up its window with two stages: a connect stage, then a
 * peripherals stage. Main hands the window type to AppTemplate.ToolInit. SetStagesList builds each
 * view model, gives it a view bound to it as DataContext, and adds the view models in order. The
 * peripherals view model receives the connect stage's ConnectToSeeQ object.
 */
using Apps;
using IxteVo;
using AlvoMex;
using Models;
using System.Windows;

namespace Peripherals
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }

    public class PeripheralsWindow : AppTemplate
    {
        public PeripheralsWindow(InstallationCenterData icData, ToolCommunication toolCommunication) : base(icData, toolCommunication)
        {
        }

        protected override void SetStagesList()
        {
            _stages = new System.Collections.Generic.List<StageTemplate>();

            // The connect view model must be built first, because the peripherals view model below
            // takes its ConnectToSeeQ object.
            var connectStageVM = new Apps.SharedStages.ConnectToSeeQ.ViewModels.ConnectToSeeQViewModel(this.FindResource("ConnectToSeeQTitle"), _installationCenterData, true, InstallationCenterApp_e.PERIPHERALS_TOOL);
            var connectStage = new Apps.SharedStages.ConnectToSeeQ.Views.ConnectToSeeQView { DataContext = connectStageVM };
            connectStageVM.AddView(connectStage);

            var loaderStageVM = new Stages.ViewModels.PeripheralsViewModel("Peripherals", _installationCenterData, connectStageVM.ConnectToSeeQ);
            Stages.Views.PeripheralsView loader = new Stages.Views.PeripheralsView();
            loader.DataContext = loaderStageVM;
            loaderStageVM.AddView(loader);

            // The connect stage goes into the list ahead of the peripherals stage, which depends
            // on its connection.
            _stages.Add(connectStageVM);
            _stages.Add(loaderStageVM);
        }

        protected override System.Windows.Thickness GetAppStagesMargin()
        {
            return new System.Windows.Thickness(0.0, 0.0, 0.0, 0.0);
        }

        protected override void CreateReport()
        {
            // Set before the base call, so the PeripheralsReport object already exists when
            // base.CreateReport runs.
            _appReport = new IxteVo.AppReportsRepository.BaseAppReport("PeripheralsReport");
            base.CreateReport();
        }
    }

    public class Program
    {
        [System.STAThreadAttribute()]
        public static void Main(string[] args)
        {
            Apps.AppTemplate.ToolInit<PeripheralsWindow>();
        }
    }
}
