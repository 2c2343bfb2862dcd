/*
 * Extends IIxteVo with a readable and writable ITAPILAN_Wrapper property.
 */
using TAPILAN;

namespace IxteVos
{
    public interface IIxteVo_SeeQ : IIxteVo
    {
        ITAPILAN_Wrapper TapilanWrapper { get; set; }
    }
}
