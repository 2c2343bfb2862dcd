/*
 * Response form of a setting: its name, string value and data-type name.
 */
namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppSettingsParamResponseModel
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string DataTypeInfoName { get; set; }
    }
}
