using System;

namespace Apps
{
    /// <summary>
    /// Which navigation button was pressed.
    /// </summary>
    public class NavigationButtonClickedEventArgs : EventArgs
    {
        public NavigationButtonClickedEventArgs(NavigationButtonType_e navigationButtonType)
        {
            NavigationButtonType = navigationButtonType;
        }

        public NavigationButtonType_e NavigationButtonType { get; private set; }
    }

    /// <summary>
    /// Whether the current stage lets the user go on or back.
    /// </summary>
    public class StageValidationChangedEventArgs : EventArgs
    {
        public StageValidationChangedEventArgs(bool nextValidated, bool backValidated)
        {
            NextValidated = nextValidated;
            BackValidated = backValidated;
        }

        public bool NextValidated { get; private set; }
        public bool BackValidated { get; private set; }
    }
}
