using System.Windows.Controls;

namespace Apps.Components
{
    /// <summary>
    /// The tools' button.
    /// </summary>
    public class Button2 : Button
    {
    }
}
