/*
 * Holds a password policy whose constructor sets default rules, and reports through IsDefault
 * whether the current values still equal those defaults.
 */
namespace SOLSANEX.BaseModels
{
    public sealed class PasswordPolicyTypeModel
    {
        public PasswordPolicyTypeModel()
        {
            MinimumLength = 8;
            RequireUppercase = true;
            RequireLowercase = true;
            RequireNumbers = true;
            RequireSymbols = true;
            TemporaryPasswordValidityDays = 7;
            AllowedSymbols = "!@#$%^&*_+=";
        }

        public int MinimumLength { get; set; }
        public bool RequireUppercase { get; set; }
        public bool RequireLowercase { get; set; }
        public bool RequireNumbers { get; set; }
        public bool RequireSymbols { get; set; }
        public int TemporaryPasswordValidityDays { get; set; }
        public string AllowedSymbols { get; set; }

		public bool IsDefault
		{
            // AllowedSymbols is not compared, so a policy that changes only its symbol set still
            // counts as default.
            get => this.MinimumLength == 8 
                && this.RequireUppercase 
                && this.RequireLowercase 
                && this.RequireNumbers
                && this.RequireSymbols
                && this.TemporaryPasswordValidityDays == 7;
        }
	}
}
