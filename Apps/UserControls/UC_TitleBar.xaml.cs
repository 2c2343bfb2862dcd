/*
 * Sets a title bar's text and icon from the constructor's arguments.
 */
using System.Windows.Media.Imaging;

namespace Apps.UserControls
{
    /// <summary>
    /// Interaction logic for UC_TitleBar.xaml
    /// </summary>
    public partial class UC_TitleBar
    {
        #region Constractor       
        public UC_TitleBar(string title, string imgPath)
        {
            InitializeComponent();
            txtTitle.Text = title;
            // Any exception from building the URI or image is swallowed, leaving imgIcon unchanged
            // and the title shown.
            try
            {
                imgIcon.Source = new BitmapImage(new System.Uri(imgPath));
            }
            catch
            {

            }

        }

        #endregion  
    }
}
