/*
 * Fixed ids for known application types, parsed once when the class is first used. Because these
 * are static readonly fields rather than constants, they cannot appear in switch case labels or
 * attribute arguments.
 */
using System;


namespace SOLSANEX.SharedModels {
    public static class AppTypeIDs {
        public static readonly Guid Wizard_ME6 = Guid.Parse("06832D09-C35F-4965-8F28-A405719D4D1E");

        public static readonly Guid CertTool_ME6 = Guid.Parse("C61C1456-5AE7-41EE-9B03-01A71561D065");

        public static readonly Guid IC_WizardTool = Guid.Parse("6ECFF04A-48D1-464A-8BA0-8F902189E1E9");
        public static readonly Guid IC_CertTool = Guid.Parse("F2EACA5A-84A5-48BB-971C-FDEE9905A904");
        public static readonly Guid IC_ShieldTool = Guid.Parse("1E46104D-BC39-4432-B642-EDC549F62909");

    }
}
