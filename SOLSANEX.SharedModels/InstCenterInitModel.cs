/*
 * Groups lookup lists of test, report, app, plate, fleet, signal, country and display types into
 * one object. CloneToolInitModel and WizardToolInitModel inherit it unchanged. There is no
 * constructor, so every list and the dictionary start null until they are filled.
 */
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class InstCenterInitModel
    {       
        public List<SystemTestTypeModel> SystemTestTypes { get; set; }
        public List<SystemTestResultTypeModel> SystemTestResultTypes { get; set; }
        public List<AppReportStageTypeModel> AppReportStageTypes { get; set; }
        public List<AppReportFileTypeModel> AppReportFileTypes { get; set; }
        public List<AppReportFinishStatusTypeModel> AppReportFinishStatusTypes { get; set; }
        /// <summary>
        /// Has three levels: a string key maps to a dictionary whose string keys map to lists of
        /// strings. The indexer throws on a missing key at either level, so use TryGetValue for
        /// lookups.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<string>>> AppTypeClaimsDict { get; set; }
        public List<InstallationSoftwareAppTypeFsFieldModel> AppTypeFsFields { get; set; }
        public List<InstallationSoftwareAppTypeModel> InstallationSoftwareAppTypes { get; set; }
        public List<LicensePlateTypeModel> LicensePlateTypes { get; set; }
        public List<FleetModel> Fleets { get; set; }
        public List<SignalsSourceModel> SignalsSources { get; set; }
        public List<SignalTypeModel> SignalTypes { get; set; }
        public List<CountryModel> Countries { get; set; }
        public List<SystemDisplayTypeModel> SystemDisplayTypes { get; set; }
    }
}
