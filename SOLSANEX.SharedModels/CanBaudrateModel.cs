/*
 * Carries a CAN baud rate as an integer.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class CanBaudrateModel
    {
        /// <summary>
        /// With no access modifier this id is private, so only this class can read or set it.
        /// </summary>
        Guid CanBaudrateId { get; set; }

        public int Baudrate { get; set; }
    }
}
