/*
 * Pairs a system test type with its checked flag; only IsChecked raises change notification,
 * through SetField.
 */
using Apps.MVVM;
using SOLSANEX.SharedModels;

namespace CertificationTool.Classes
{
    public class TestCheck : BaseModel
    {
        public TestCheck()
        {
        }

        public SystemTestTypeModel Test { get; set; }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { SetField(ref _isChecked, value); }
        }
    }
}
