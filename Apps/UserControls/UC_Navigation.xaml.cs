using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Apps.UserControls
{
    /// <summary>
    /// Interaction logic for UC_Navigation.xaml
    /// </summary>
    public partial class UC_Navigation : UserControl
    {
        public delegate void NavigationButtonClickedEventHandler(object sender, NavigationButtonClickedEventArgs e);

        public event NavigationButtonClickedEventHandler NavigationButtonClicked;

        public delegate void NavigationButtonConfirmedEventHandler(object sender, NavigationButtonClickedEventArgs e);

        public event NavigationButtonConfirmedEventHandler NavigationButtonConfirmed;

        /// <summary>
        /// One-shot flag set by the host. It is cleared only after NavigationButtonConfirmed has
        /// been raised, so with no subscriber it stays true for the next click.
        /// </summary>
        public bool NavigationConfirmed = false;

        public UC_Navigation()
        {
            InitializeComponent();
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationButtonClicked != null)
            {
                // Notify the parent(s) about the button click
                NavigationButtonClicked(this, new NavigationButtonClickedEventArgs(NavigationButtonType_e.NEXT));
            }

            // Notify the parent(s) about the confirmed button click
            if (NavigationConfirmed)
                if (NavigationButtonConfirmed != null)
                {
                    // Raised after NavigationButtonClicked, so clicked handlers run first and may
                    // still set NavigationConfirmed for this same click.
                    NavigationButtonConfirmed(this, new NavigationButtonClickedEventArgs(NavigationButtonType_e.NEXT));
                    // Reset so a single confirmation covers one press only.
                    NavigationConfirmed = false;
                }
        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationButtonClicked != null)
            {
                // Notify the parent(s) about the button click
                NavigationButtonClicked(this, new NavigationButtonClickedEventArgs(NavigationButtonType_e.BACK));

                // Notify the parent(s) about the confirmed button click
                if (NavigationConfirmed)
                    if (NavigationButtonConfirmed != null)
                    {
                        // Here the confirmed event is raised only when NavigationButtonClicked
                        // also has a subscriber, unlike the Next handler.
                        NavigationButtonConfirmed(this, new NavigationButtonClickedEventArgs(NavigationButtonType_e.BACK));
                        NavigationConfirmed = false;
                    }
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationButtonClicked != null)
            {
                // Notify the parent(s) about the button click
                NavigationButtonClicked(this, new NavigationButtonClickedEventArgs(NavigationButtonType_e.CANCEL));
            }

            // Notify the parent(s) about the confirmed button click
            if (NavigationConfirmed)
                if (NavigationButtonConfirmed != null)
                {
                    NavigationButtonConfirmed(this, new NavigationButtonClickedEventArgs(NavigationButtonType_e.CANCEL));
                    NavigationConfirmed = false;
                }
        }

        /// <summary>
        /// Sets the navigation button IsEnable property
        /// </summary>
        public void SetNavigationButtonEnabled(NavigationButtonType_e buttonType, Boolean isEnabled)
        {
            // Any other button type is ignored without error.
            switch (buttonType)
            {
                case NavigationButtonType_e.NEXT: ButtonNext.IsEnabled = isEnabled; break;
                case NavigationButtonType_e.BACK: ButtonBack.IsEnabled = isEnabled; break;
            }
        }

        /// <summary>
        /// Gets the middle panel of control
        /// </summary>
        public Panel MiddlePanel
        {
            get
            {
                // The host adds its extra content to this grid, which sits in the stretching
                // column between the two buttons.
                return grdMiddle;
            }
        }

        /// <summary>
        /// Sets the content of navigation button
        /// </summary>
        public void SetNavigationButtonContent(NavigationButtonType_e buttonType, String content)
        {
            // Any other button type is ignored. The new content replaces the existing label.
            switch (buttonType)
            {
                case NavigationButtonType_e.NEXT: ButtonNext.Content = content; break;
                case NavigationButtonType_e.BACK: ButtonBack.Content = content; break;
            }
        }

        /// <summary>
        /// Event handler for StageValidationChanged event. Enables/disables buttons according to event data
        /// </summary>
        public void StageValidationChanged(object sender, StageValidationChangedEventArgs e, bool isFinishEnabled)
        {
            // Dispatcher.Invoke runs this on the UI thread and blocks the caller until it
            // finishes, so the validation event may be raised from a worker thread.
            this.Dispatcher.Invoke(() =>
            {
                ButtonNext.IsEnabled = e.NextValidated;
                // Back stays disabled whenever isFinishEnabled is true, even if the stage
                // validated Back.
                ButtonBack.IsEnabled = e.BackValidated && !isFinishEnabled;
            });
        }
    }
}
