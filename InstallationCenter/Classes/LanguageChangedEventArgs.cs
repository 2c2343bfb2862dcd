/*
 * Carries one flag telling event handlers whether the newly chosen language reads right to left.
 */
using System;

namespace InstallationCenter.Classes
{
    public class LanguageChangedEventArgs : EventArgs
    {
        private bool _isRTL;

        public LanguageChangedEventArgs(bool isRTL)
        {
            this._isRTL = isRTL;
        }

        public bool isRTL
        {
            get { return _isRTL; }
        }
    }
}
