/*
 * Id and description of one installation finish status type.
 */
using System;

namespace SOLSANEX.SharedModels
{
    public class FinishStatusTypeModel
    {
        public Guid installationFinishStatusTypesID { get; set; }
        public string Description { get; set; }
    }
}
