/*
 * Pairs a MAC address string of up to 45 characters, checked by MacAddrRegx, with the computer's
 * details. A subclass adds the ComputerMacid.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class ComputerMacModel
    {
        [MaxLength(45)]
        [MacAddrRegx]
        public string Mac
        {
            get; set;
        }

        public ComputerDetailsModel Computer
        {
            get; set;
        }
    }

    public class ComputerMacDetailsModel: ComputerMacModel
    {
        public Guid ComputerMacid { get; set; }
    }
}
