namespace Apps.MVVM
{
    /// <summary>
    /// A TextValuePair filled through its properties (object initializer).
    /// </summary>
    public class TextValue<T> : TextValuePair<T>
    {
        public TextValue() : base(null, default(T))
        {
        }
    }
}
