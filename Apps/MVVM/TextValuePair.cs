using System.ComponentModel;

namespace Apps.MVVM
{
    /// <summary>
    /// A choice of a list: the text shown and the value behind it. A changed Value is shown
    /// where it is bound (e.g. the latest response of an API).
    /// </summary>
    public class TextValuePair<T> : INotifyPropertyChanged
    {
        private T _value;

        public event PropertyChangedEventHandler PropertyChanged;

        public TextValuePair(string text, T value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
