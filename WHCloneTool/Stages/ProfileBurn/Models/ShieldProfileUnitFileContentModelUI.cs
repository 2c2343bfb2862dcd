/*
 * Wraps a file-content record for display, copying its five shared fields and adding an image
 * slot.
 */
using SOLSANEX.SharedModels;
using System.Windows.Media;

namespace CloneTool.Stages.ProfileBurn.Models
{
    public class ShieldProfileUnitFileContentModelUI : ShieldProfileUnitFileContentModel
    {

        /// <summary>
        /// Copies field by field, so a null shProfile throws; Content stays null until a caller
        /// assigns it.
        /// </summary>
        public ShieldProfileUnitFileContentModelUI(ShieldProfileUnitFileContentModel shProfile)
        {
            this.FileName = shProfile.FileName;
            this.FileTypeName = shProfile.FileTypeName;
            this.ShieldProfileUnitId = shProfile.ShieldProfileUnitId;
            this.ShieldProfileUnitFileId = shProfile.ShieldProfileUnitFileId;
            this.FileContentBase64 = shProfile.FileContentBase64;
        }

        public ImageSource Content { get; set; }
    }
}
