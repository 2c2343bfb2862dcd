/*
 * Enumerates four CM types, numbered from zero in declaration order.
 */
namespace SOLSANEX.SharedModels.AppSettings
{
    public enum CMType_e
    {
        FE = 0,
        FEW,
        SHP,
       ME8
    };
}
