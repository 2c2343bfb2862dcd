using System.Windows.Controls;

namespace Apps.Components
{
    /// <summary>
    /// The tools' list box.
    /// </summary>
    public class ListBox2 : ListBox
    {
    }
}
