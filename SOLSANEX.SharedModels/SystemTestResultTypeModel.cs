/*
 * Defines a system test result type by id, a name of up to 100 characters and a description of up
 * to 250, both checked by AlphaNumericRegx.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLSANEX.SharedModels
{
    public class SystemTestResultTypeModel
    {
        public Guid SystemTestResultTypeId { get; set; }

        [MaxLength(100)]
        [AlphaNumericRegx]
        public string Name { get; set; }

        [MaxLength(250)]
        [AlphaNumericRegx]
        public string Description { get; set; }
    }
}
