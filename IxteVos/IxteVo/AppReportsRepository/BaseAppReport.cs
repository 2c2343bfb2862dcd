/*
 * General-purpose report that takes a folder name from the caller and a bare BaseAppReportModel.
 * Its SendGeneralReport request makes Report2Db send only the inner AppReport object.
 */
using IxteVos;
using SOLSANEX.SharedModels;
using AlvoMex;

namespace IxteVo.AppReportsRepository
{
    public class BaseAppReport : AbstractAppReport
    {
        protected override DataRequest_e ReportDataRequest => DataRequest_e.SendGeneralReport;

        public BaseAppReport(string reportName) : base(reportName)
        {

        }

        protected override BaseAppReportModel InitIReportModel()
        {
            return new BaseAppReportModel();
        }

        public override void OnStageLeave(StageReport report)
        {
            base.OnStageLeave(report);
        }
    }
}
