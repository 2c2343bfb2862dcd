/*
 * Links an FfsMap to a firmware version. The link id is nullable, and the firmware name is carried
 * beside its id.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FfsMapFwVerModel
    {
        public Guid? FfsMapFwVerId { get; set; }
        public Guid FfsMapId { get; set; }
        public Guid FirmwareVersionId { get; set; }
        public string FirmwareVersionFirmwareName { get; set; }
    }
}
