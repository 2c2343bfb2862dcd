/*
 * Id and name of one field group.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FsFieldGroupModel
    {
        public Guid FsFieldGroupId { get; set; }
        public string Name { get; set; }
    }
}
