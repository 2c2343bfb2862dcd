/*
 * Names a separator and the symbol text used for it.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FsFileSeparatorModel
    {
        public Guid FsFileSeparatorId { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
    }
}
