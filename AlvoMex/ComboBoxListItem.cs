/*
 * Pairs display text with any value. ToString returns Text, so a ComboBox shows Text while code
 * reads Value.
 */
namespace AlvoMex
{
    public class ComboBoxListItem
    {
        public ComboBoxListItem(string text, object value)
        {
            Text = text;
            Value = value;
        }
        public string Text { get; set; }
        public object Value { get; set; }
        public override string ToString()
        {
            return Text;
        }
    }
}
