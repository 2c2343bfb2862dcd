/*
 * A product id and name together with a hardware name. Each name is at most 100 characters and
 * pattern checked, and the Display names set the labels used in messages.
 */
using SOLSANEX.Model.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace SOLSANEX.SharedModels
{
    public class ProductHardwareModel
    {
        [Display(Name = "Product Id")]
        public Guid ProductId { get; set; }
        [MaxLength(100)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        [Display(Name = "Product Name")]
        public string ProductName { get; set; }
        [MaxLength(100)]
        [AlphaNumericSpaceDotUnderscoreRegx]
        [Display(Name = "Product Hardware Name")]
        public string ProductHwName { get; set; }
    }
}
