/*
 * Pairs an app report file type id with its name.
 */
using System;

namespace SOLSANEX.SharedModels
{
  public class AppReportFileTypeModel
  {
    public Guid AppReportFileTypeId { get; set; }
    public string Name { get; set; }
  
  }
}
