using System;
using System.Globalization;

namespace IxteVos
{
    public partial class VF_Field<T>
    {
        /// <summary>
        /// The value as the unit reads it: invariant culture, so a double keeps its '.' on any
        /// machine; a null value gives an empty string.
        /// </summary>
        public override string GetStringValue()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }
}
