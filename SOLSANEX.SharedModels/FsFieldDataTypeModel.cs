/*
 * Names a field data type and holds an HTML input-type string for it.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FsFieldDataTypeModel
    {
        public Guid FsFieldDataTypeId { get; set; }
        public string Name { get; set; }
        public string InputTypeHtml { get; set; }
    }
}
