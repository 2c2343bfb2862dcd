/*
 * Ties an app type to a field, flattened into the file, section and field names and the FfsMap key
 * name of that field.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class InstallationSoftwareAppTypeFsFieldModel
    {
        public Guid InstallationSoftwareAppTypeFsFieldId { get; set; }
        public Guid InstallationSoftwareAppTypeId { get; set; }
        public string FsFileName { get; set; }
        public string FsFileSectionName { get; set; }
        public string FsFieldName { get; set; }
        public string FsFieldFfsMapKeyNameName { get; set; }
    }
}
