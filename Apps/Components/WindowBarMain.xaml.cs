/*
 * Acts as a custom title bar that drives the window it sits in: a left drag moves the window, and
 * a double-click or the maximize button toggles maximized and normal. It also provides minimize
 * and close, plus a bindable Title. The host window is looked up on Loaded, so the handlers depend
 * on that event having fired. A maximize toggle swaps the button image and the window content's
 * margin, then raises PropertyChanged so bindings refresh the icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Apps.Components
{

    public partial class WindowBarMain : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// This stays null until Loaded runs.
        /// </summary>
        private Window _window;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The starting icon matches a window in the normal state.
        /// </summary>
        public BitmapImage ImageMaximize { get; set; } = new BitmapImage(new System.Uri("pack://application:,,,/Apps;component/Images/WindowMax.png"));

        public WindowBarMain()
        {
            InitializeComponent();

            Loaded += WindowBarMain_Loaded;
        }

        private void WindowBarMain_Loaded(object sender, RoutedEventArgs e)
        {
            this._window = Window.GetWindow(this);
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Title binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(WindowBarMain), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // A double-click toggles the window size; any other left press starts a drag.
                if (e.ClickCount == 2)
                    AdjustWindowSize();
                else
                    this._window.DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this._window.Close();
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            AdjustWindowSize();
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this._window.WindowState = WindowState.Minimized;
        }

        private void AdjustWindowSize()
        {
            if (this._window.WindowState == WindowState.Maximized)
            {
                this._window.WindowState = WindowState.Normal;
                ImageMaximize = new BitmapImage(new System.Uri("pack://application:,,,/Apps;component/Images/WindowMax.png"));

                // Restoring the window removes the margin that was set when it was maximized.
                if (this._window.Content is Panel normalPanel)
                    normalPanel.Margin = new Thickness(0);
            }
            else
            {
                this._window.WindowState = WindowState.Maximized;
                ImageMaximize = new BitmapImage(new System.Uri("pack://application:,,,/Apps;component/Images/WindowNormal.png"));
                // When maximized, the content gets 7 pixels of margin on the left, right and
                // bottom, and none at the top.
                if (this._window.Content is Panel maximizedPanel)
                    maximizedPanel.Margin = new Thickness(7, 0, 7, 7);
            }

            // The setter of ImageMaximize does not notify, so the change is announced here for the
            // icon binding.
            OnPropertyChanged(nameof(ImageMaximize));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
