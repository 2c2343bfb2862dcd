/*
 * Adds no members of its own, so it carries only the AppReport inherited from BaseAppReportModel.
 */
namespace SOLSANEX.SharedModels {
    public class AppReportAlertConfigModel : BaseAppReportModel {
    }
}
