/*
 * Defines a stage whose type id is looked up by name in the shared lookup tables passed to the
 * base class; its GUI build handler is empty.
 */
using Apps;
using SOLSANEX;
using SOLSANEX.SharedModels;
using System;
using System.Linq;
using System.Windows;
using System.Security.Cryptography.X509Certificates;

namespace ShieldPlus.Stages.ProfileBurn
{
    class ProfileBurn:StageTemplate
    {

        public ProfileBurn(string title, InstallationCenterData installationCenterData)
            : base(title, installationCenterData)
        {
        }
        public override Guid StageTypeId
        {
            get
            {
                // Runs the lookup on every get, and First throws if no stage type has this name.
                var stageTypeId = _installationCenterData.LookupTables.AppReportStageTypes.Where(x => x.Name == "ShieldPlusProfileBurn").Select(x => x.AppReportStageTypeId).First();
                return stageTypeId;

            }
        }

        /// <summary>
        /// Adds no controls for this stage.
        /// </summary>
        protected override void GUIBuilder(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
