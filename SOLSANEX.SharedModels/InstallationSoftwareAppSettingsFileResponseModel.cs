/*
 * Response form of a settings file: its name, file type name and Base64 content.
 */
namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppSettingsFileResponseModel
    {
        public string Name { get; set; }
        public string FileTypeName { get; set; }
        public string FileContentBase64 { get; set; }
    }
}
