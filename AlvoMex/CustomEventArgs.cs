/*
 * Event payloads for login, vehicle selection and user settings changes. VehicleSelectedEventArgs
 * fixes its values when it is constructed, while the other two are filled through public setters.
 */
using System;
using System.Collections.Generic;

namespace AlvoMex
{
    #region LoginEventArgs Class
    public class LoginEventArgs : EventArgs
    {
        public string UserName { get; set; }
        public DateTime ExpirationTime { get; set; }
        public List<string> Roles { get; set; }
    }
    #endregion

    #region VehicleSelectedEventArgs Class
    public class VehicleSelectedEventArgs : EventArgs
    {
        public VehicleSelectedEventArgs(string manufacturer, string model)
        {
            Manufacturer = manufacturer;
            Model = model;
        }

        public string Manufacturer { get; private set; }
        public string Model { get; private set; }
    }
    #endregion

    #region UserSettingsEventArgs Class
    public class UserSettingsEventArgs : EventArgs
    {
        /// <summary>
        /// Nullable, so a payload can leave the unit choice unset rather than forcing Imperial or
        /// Metric.
        /// </summary>
        public Nullable<bool> UseImperialUnits { get; set; }    // True-Imperial, False-Metric
    }
    #endregion

}
