/*
 * A shield report that adds nothing to the base app report members.
 */
using System.ComponentModel.DataAnnotations;
using SOLSANEX.Model;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldModel: BaseAppReportModel
    {
        public AppReportShieldModel()
        {
        }
    }
}
