/*
 * Describes a file with its separator, which is given both as an id and as a nested model. It also
 * holds lists of its fields and sections, and these lists start null.
 */
using System;
using System.Collections.Generic;

namespace SOLSANEX.SharedModels
{
    public class FsFileEntityModel
    {
        public Guid FsFileId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Guid FsFileSeparatorId { get; set; }
        public FsFileSeparatorModel FsFileSeparator { get; set; }
        public List<FsFieldModel> FsField { get; set; }
        public List<FsFileSectionModel> FsFileSection { get; set; }
    }
}
