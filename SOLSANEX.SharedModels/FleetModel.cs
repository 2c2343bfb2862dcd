namespace SOLSANEX.SharedModels
{
    /// <summary>
    /// Fleet lookup row.
    /// </summary>
    public class FleetModel
    {
    }
}
