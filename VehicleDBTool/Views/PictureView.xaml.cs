/*
 * Modal viewer that pages through a list of pictures. The window is its own binding source.
 * SetButtonsAndImage is the single place that updates the current image, its info text and the two
 * arrow states from _index. It raises a change notification for each, because the plain
 * auto-properties do not notify by themselves.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using VehicleDB.Models;

namespace VehicleDB.Views
{
    /// <summary>
    /// Interaction logic for PictureView.xaml
    /// </summary>
    public partial class PictureView : Window,INotifyPropertyChanged
    {
        int _index;
        public List<BitmapImageWithInfo> Images { get; set; }
        public BitmapImage Image { get; set; }
        public string Info { get; set; }
        public bool ButtonRightEnable { get; set; }
        public bool ButtonLeftEnable { get; set; }
        public bool ButtonsVisible { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public PictureView(List<BitmapImageWithInfo> images, int index)
        {
            // Set before InitializeComponent and never raised again, so bindings see the final
            // value when they first read it.
            ButtonsVisible = (images.Count > 1);
            InitializeComponent();
            Images = images;
            _index = index;
            SetButtonsAndImage();
        }

        void SetButtonsAndImage()
        {
            // With 3 images and _index 2, the right arrow is disabled and the left one is enabled.
            ButtonRightEnable = _index < Images.Count - 1 ;
            ButtonLeftEnable = _index > 0 ;
            Image = Images[_index].Image;
            Info = Images[_index].Info;
            OnPropertyChanged(nameof(ButtonRightEnable));
            OnPropertyChanged(nameof(ButtonLeftEnable));
            OnPropertyChanged(nameof(Image));
            OnPropertyChanged(nameof(Info));
        }

        private void Button_Right_Click(object sender, RoutedEventArgs e)
        {
            // The arrow enable flags keep _index within the list as long as the disabled button
            // cannot be clicked.
            _index++;
            SetButtonsAndImage();
        }

        private void Button_Left_Click(object sender, RoutedEventArgs e)
        {
            _index--;
            SetButtonsAndImage();
        }

        /// <summary>
        /// CallerMemberName fills in the caller's name when no name is passed; SetButtonsAndImage
        /// always passes one explicitly.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
