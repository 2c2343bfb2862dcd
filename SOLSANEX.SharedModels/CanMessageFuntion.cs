/*
 * Pairs a CAN message function id with its function name, as used by CanMessageModel.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class CanMessageFuntion
    {
        public Guid CanMessageFuntionID { get; set; }
        public string FunctionName { get; set; }
    }
}
