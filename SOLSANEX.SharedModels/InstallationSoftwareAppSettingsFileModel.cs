/*
 * A settings file of an app, with its file type id, name, path and description. It also holds two
 * extra fields: the file type name and the file content as Base64 text.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppSettingsFileModel
    {
        public Guid InstallationSoftwareAppSettingsFileId { get; set; }
        public Guid InstallationSoftwareAppId { get; set; }
        public Guid FileTypeId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }

        //Additional
        public string FileTypeName { get; set; }
        /// <summary>
        /// The content is Base64 text and must be decoded before it is written out as bytes.
        /// </summary>
        public string FileContentBase64 { get; set; }
    }
}
