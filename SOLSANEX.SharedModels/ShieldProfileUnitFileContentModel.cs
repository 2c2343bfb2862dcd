/*
 * Carries one unit file with its file type name, file name and content string in
 * FileContentBase64.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileUnitFileContentModel
    {
        public Guid ShieldProfileUnitFileId { get; set; }

        public Guid ShieldProfileUnitId { get; set; }

        public string FileTypeName { get; set; }

        public string FileName { get; set; }

        public string FileContentBase64 { get; set; }
    }

}
