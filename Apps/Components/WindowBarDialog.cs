using System.Windows;
using System.Windows.Controls;

namespace Apps.Components
{
    /// <summary>
    /// The button bar at the foot of a dialog window; its button raises Button1Click.
    /// </summary>
    public class WindowBarDialog : UserControl
    {
        public event RoutedEventHandler Button1Click;

        public WindowBarDialog()
        {
            Button button1 = new Button { Content = MVVM.BaseModel.FindResource("Save"), MinWidth = 80, Margin = new Thickness(5), HorizontalAlignment = HorizontalAlignment.Right };
            button1.Click += (sender, e) => Button1Click?.Invoke(this, e);
            Content = button1;
        }
    }
}
