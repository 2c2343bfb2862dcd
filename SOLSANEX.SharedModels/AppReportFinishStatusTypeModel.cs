/*
 * Pairs an app report finish status type id with its name.
 */
using System;

namespace SOLSANEX.SharedModels
{
  public class AppReportFinishStatusTypeModel
  {
    public Guid AppReportFinishStatusTypeId { get; set; }
    public string Name { get; set; }
  }
}
