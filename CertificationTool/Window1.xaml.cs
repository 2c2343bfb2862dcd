/*
 * Window that exposes a FeatureState property and raises PropertyChanged whenever State changes.
 * The button handler sets State back to Unknown through the same path.
 */
using System.Windows;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using CertificationTool.Classes;

namespace CertificationTool
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window, INotifyPropertyChanged
    {
        private FeatureState _state;
        public FeatureState State
        {
            get => _state;
            set => SetField(ref _state, value);
        }


        public Window1()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// Returns false and raises no event when the value is equal under the default comparer.
        /// CallerMemberName fills in "State" when this is called from that setter.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // If State is already Unknown, SetField makes no change and raises no event.
            State = FeatureState.Unknown;
        }
    }
}
