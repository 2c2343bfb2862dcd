/*
 * Describes a file type and its MIME type, which is carried both as an id and as a nested
 * MimeTypeModel.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FileTypeModel
    {
        public FileTypeModel() { }
        public Guid FileTypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid MimeTypeId { get; set; }
        public MimeTypeModel MimeType { get; set; }
    }
}
