/*
 * Reuses every create field and requires the id of the profile to update.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class ShieldProfileUpdateModel : ShieldProfileCreateModel
    {
        [Required]
        public Guid ShieldProfileId { get; set; }
    }
}
