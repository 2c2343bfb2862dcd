/*
 * Pairs an optional feature with its chosen state; only State notifies listeners through SetField,
 * so replacing OptionalFeature raises no change event.
 */
using Apps.MVVM;
using SOLSANEX.SharedModels;

namespace CertificationTool.Classes
{
    public class FeatureCheck : BaseModel
    {
        public FeatureCheck()
        {
        }

        public FeatureModel OptionalFeature
        {
            get;set;
        }

        private FeatureState _state;
        public FeatureState State
        {
            get { return _state; }
            set { SetField(ref _state, value); }
        }
    }
}
