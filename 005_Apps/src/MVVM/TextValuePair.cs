namespace Apps.MVVM
{
    /// <summary>
    /// A choice of a list: the text shown and the value behind it.
    /// </summary>
    public class TextValuePair<T>
    {
        public TextValuePair(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public T Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
