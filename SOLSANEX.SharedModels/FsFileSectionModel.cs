/*
 * A named section inside a file, tied to that file through FsFileId.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FsFileSectionModel
    {
        public Guid FsFileSectionId { get; set; }
        public Guid FsFileId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
