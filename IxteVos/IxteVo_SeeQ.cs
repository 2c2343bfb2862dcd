/*
 * Abstract base that implements IIxteVo_SeeQ by keeping the wrapper in an auto-property.
 */
using TAPILAN;

namespace IxteVos
{
    public abstract class IxteVo_SeeQ : IIxteVo_SeeQ
    {
        public ITAPILAN_Wrapper TapilanWrapper { get; set; }
        /// <summary>
        /// TapilanWrapper stays null until a caller sets the property.
        /// </summary>
        protected IxteVo_SeeQ() { }
        public IxteVo_SeeQ(ITAPILAN_Wrapper tw)   
        {
            this.TapilanWrapper = tw;
        }

    }
}
