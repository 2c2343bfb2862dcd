/*
 * Clone-tool report: the shared AppReport plus an optional shield profile unit id.
 */
using System;

namespace SOLSANEX.SharedModels {
    public class AppReportCloneToolModel: BaseAppReportModel {
        public Guid? ShieldProfileUnitId { get; set; }
    }
}
