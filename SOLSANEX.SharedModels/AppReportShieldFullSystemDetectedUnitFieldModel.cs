/*
 * Holds one named field value of a detected unit; GetCertUnitModel can overwrite FieldValue when
 * it converts horizon, yaw or roll values.
 */
using System;
using SOLSANEX.Model;

namespace SOLSANEX.SharedModels
{
    public class AppReportShieldFullSystemDetectedUnitFieldModel
    {
		public System.Guid AppReportId { get; set; }
		public System.Guid FfsMapKeyNameId { get; set; }
		public string? FfsMapKeyName { get; set; }
		public string? FieldValue { get; set; }
    }
}
