/*
 * Carries an IsExist flag together with a computer's ComputerMacid and ComputerDetailsId values,
 * with no validation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SOLSANEX.Model.Validation;

namespace SOLSANEX.SharedModels
{
    public class ComputerLogModel
    {
        public bool IsExist { get; set; }
        public Guid ComputerMacid { get; set; }
        public Guid ComputerDetailsId { get; set; }
    }
}
