/*
 * A named setting of an app. Its value is kept as a string alongside a data-type id, and the
 * data-type name is carried as an extra field.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppSettingsParamModel
    {
        public Guid InstallationSoftwareAppSettingsParamId { get; set; }
        public Guid InstallationSoftwareAppId { get; set; }
        public Guid DataTypeInfoId { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }

        //Additional
        public string DataTypeInfoName { get; set; }
    }
}
