/*
 * Holds three short values, Begin, End and Display, without any validation.
 */
namespace CloneTool.Stages.ProfileBurn.Models
{
   public class ProductionYearsModel
    {
        public short Begin { get; set; }
        public short End { get; set; }
        public short Display { get; set; }
    }
}
