/*
 * Turns one selected ProfileData record into read-only properties for a details view: which
 * signals come from analog wiring and which from CAN messages, the CAN wiring text, and lists of
 * pictures and analog signal rows. ShowData stores the record and raises change notifications, and
 * bound views then read the getters, which recompute on every read. Reading the CAN flags has side
 * effects: matched CanMessage objects get their name, signal type and extended flag written, and
 * ReverseCAN can add to ProfileData.CanMessages. Role and origin checks read the
 * InstallationCenterData passed to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Apps;
using Apps.MVVM;
using Models;

namespace VehicleDB.Models
{
    public class DetailsModel : BaseModel
    {
        /// <summary>
        /// Only AllowOpenWizard and ViewCanSignals read this, and neither guards against null, so a
        /// null constructor argument throws on those reads.
        /// </summary>
        private InstallationCenterData _icData;

        /// <summary>
        /// Stays false until ShowData receives a non-null record, and returns to false when
        /// ShowData is passed null.
        /// </summary>
        private bool _viewDetails = false;
        public bool ViewDetails
        {
            get { return _viewDetails; }
            set { SetField(ref _viewDetails, value, nameof(ViewDetails)); }
        }

        /// <summary>
        /// A case-sensitive string comparison, so only the exact value "IC" enables the wizard.
        /// </summary>
        public bool AllowOpenWizard { get { return _icData.FromTool == "IC"; } }

        /// <summary>
        /// Assigning this directly raises no change notifications; ShowData is the path that
        /// refreshes bindings.
        /// </summary>
        public ProfileData ProfileData { get; set; }

        /// <summary>
        /// Each analog flag compares the stored source code with SignalSource.VehicleInfo cast to
        /// ulong. A null ProfileData makes the lifted comparison false, never null, even for the
        /// bool? siblings; VehicleInfo itself is not null-guarded.
        /// </summary>
        public bool SpeedAnalog { get { return ProfileData?.VehicleInfo.speedAnalog == (ulong)SignalSource.VehicleInfo; } }
        public bool? BlinkerRAnalog { get { return ProfileData?.VehicleInfo.blinkerRightAnalog == (ulong)SignalSource.VehicleInfo; } }
        public bool? BlinkerLAnalog { get { return ProfileData?.VehicleInfo.blinkerLeftAnalog == (ulong)SignalSource.VehicleInfo; } }
        public bool? WipersAnalog { get { return ProfileData?.VehicleInfo.wipersAnalog == (ulong)SignalSource.VehicleInfo; } }
        public bool? BrakeAnalog { get { return ProfileData?.VehicleInfo.brakeAnalog == (ulong)SignalSource.VehicleInfo; } }
        public bool? HighBeamAnalog { get { return ProfileData?.VehicleInfo.highBeamAnalog == (ulong)SignalSource.VehicleInfo; } }
        /// <summary>
        /// Reverse is never reported as analog; it is reported only through ReverseCAN.
        /// </summary>
        public bool? ReverseAnalog { get { return false; } }

        /// <summary>
        /// The label and SignalType passed here are stamped onto the matched message, so they
        /// become that message's display name and type.
        /// </summary>
        public bool SpeedCAN { get { return CanMessageEnabled(SignalType.Speed, "Speed", ProfileData?.Profile?.speedCanMsgID); } }
        public bool BlinkerRCAN { get { return CanMessageEnabled(SignalType.BlinkerRight, "Blinker R", ProfileData?.Profile?.blinkerRightCanMsgID); } }
        public bool BlinkerLCAN { get { return CanMessageEnabled(SignalType.BlinkerLeft, "Blinker L", ProfileData?.Profile?.blinkerLeftCanMsgID); } }
        public bool WipersCAN { get { return CanMessageEnabled(SignalType.Wipers, "Wipers", ProfileData?.Profile?.wipersCanMsgID); } }
        public bool BrakeCAN { get { return CanMessageEnabled(SignalType.Brake, "Brake", ProfileData?.Profile?.brakeCanMsgID); } }
        public bool HighBeamCAN { get { return CanMessageEnabled(SignalType.HighBeam, "High Beam", ProfileData?.Profile?.highBeamCanMsgID); } }
        /// <summary>
        /// Unlike the other CAN flags, reverse is matched by field name rather than by message ID.
        /// </summary>
        public bool ReverseCAN { get { return CanReverseEnabled(); } }

        /// <summary>
        /// Trim runs only on a non-null description, so a missing description stays null.
        /// </summary>
        public string CanHighWireDesc { get { return ProfileData?.Profile?.CanHighWireDescription?.Trim(); } }
        public string CanLowWireDesc { get { return ProfileData?.Profile?.CanLowWireDescription?.Trim(); } }
        public string CanHighODBII { get { return ProfileData?.Profile?.canHighODBIIPin; } }
        public string CanLowODBII { get { return ProfileData?.Profile?.canLowODBIIPin; } }
        /// <summary>
        /// Concatenating null yields " kbps" when ProfileData or Profile is null; a baud rate of
        /// 500 gives "500 kbps".
        /// </summary>
        public string CanBaudRate { get { return ProfileData?.Profile?.canBaudrate.baudRate.ToString() + " kbps"; } }
        /// <summary>
        /// The two texts are joined by a blank line; null parts become empty, so a missing profile
        /// gives just "\n\n".
        /// </summary>
        public string CanDescription { get { return ProfileData?.Profile?.CanWiresDescription + "\n\n" + ProfileData?.Profile?.profileDescription; } }

        /// <summary>
        /// Builds a fresh list and new bitmaps on each read, in this order: manufacturer logo,
        /// general vehicle picture, then every profile picture. Each path must be an absolute URI
        /// for System.Uri to accept it.
        /// </summary>
        public List<BitmapImageWithInfo> Pictures
        {
            get
            {
                List<BitmapImageWithInfo> list = new List<BitmapImageWithInfo>();
                if (!string.IsNullOrEmpty(ProfileData?.Manufacturer.ManufacturerLogoPath))
                    list.Add(new BitmapImageWithInfo(new BitmapImage(new System.Uri(ProfileData?.Manufacturer.ManufacturerLogoPath)), "Manufacturer"));
                if (!string.IsNullOrEmpty(ProfileData?.VehicleInfo.vehiclePictureGeneralPath))
                    list.Add(new BitmapImageWithInfo(new BitmapImage(new System.Uri(ProfileData?.VehicleInfo.vehiclePictureGeneralPath)), "Vehicle"));
                var pictures = ProfileData?.Profile?.profilePictures;
                if (pictures != null)
                    foreach (ProfilePictureStruct picture in pictures)
                    {
                        BitmapImage bitmap = new BitmapImage(new System.Uri(picture.pictureURL));
                        list.Add(new BitmapImageWithInfo(bitmap, "Profile picture"));
                    }
                return list;
            }
        }

        /// <summary>
        /// Rows come out in a fixed order: Speed, IHC, Blinker L, Blinker R, Wipers, Brake, High
        /// Beam. Only Speed and IHC can carry an image. A VSS of 4000 with description "pin 12"
        /// gives the speed text "Vss: 4000\npin 12".
        /// </summary>
        public List<AnalogSignal> AnalogSignals
        {
            get
            {
                List<AnalogSignal> list = new List<AnalogSignal>();
                if (ProfileData?.VehicleInfo.speedAnalog == (ulong)SignalSource.VehicleInfo)
                    list.Add(new AnalogSignal() { Signal = "Speed", Description = "Vss: " + ProfileData?.VehicleInfo.speedAnalogVSS + "\n" + ProfileData?.VehicleInfo.speedAnalogDescription,
                        Image = !string.IsNullOrEmpty(ProfileData?.VehicleInfo.speedAnalogPicturePath) ? new BitmapImage(new System.Uri(ProfileData?.VehicleInfo.speedAnalogPicturePath)) : null });

                // The null-coalesce makes a missing ProfileData count as no IHC.
                if (ProfileData?.VehicleInfo.IHCAvailable ?? false)
                    list.Add(new AnalogSignal()
                    {
                        Signal = "IHC",
                        Description = ProfileData?.VehicleInfo.IHCDescription,
                        Image = !string.IsNullOrEmpty(ProfileData?.VehicleInfo.IHCPicturePath) ? new BitmapImage(new System.Uri(ProfileData?.VehicleInfo.IHCPicturePath)) : null
                    });

                if (ProfileData?.VehicleInfo.blinkerLeftAnalog == (ulong)SignalSource.VehicleInfo)
                    list.Add(new AnalogSignal() { Signal = "Blinker L", Description = ProfileData?.VehicleInfo.blinkerLeftAnalogDescription });

                if (ProfileData?.VehicleInfo.blinkerRightAnalog == (ulong)SignalSource.VehicleInfo)
                    list.Add(new AnalogSignal() { Signal = "Blinker R", Description = ProfileData?.VehicleInfo.blinkerRightAnalogDescription });

                if (ProfileData?.VehicleInfo.wipersAnalog == (ulong)SignalSource.VehicleInfo)
                    list.Add(new AnalogSignal() { Signal = "Wipers", Description = ProfileData?.VehicleInfo.wipersAnalogDescription });

                if (ProfileData?.VehicleInfo.brakeAnalog == (ulong)SignalSource.VehicleInfo)
                    list.Add(new AnalogSignal() { Signal = "Brake", Description = ProfileData?.VehicleInfo.brakeAnalogDescription });

                if (ProfileData?.VehicleInfo.highBeamAnalog == (ulong)SignalSource.VehicleInfo)
                    list.Add(new AnalogSignal() { Signal = "High Beam", Description = ProfileData?.VehicleInfo.highBeamAnalogDescription });

                return list;
            }
        }

        /// <summary>
        /// Exact role-name match against the user's role collection.
        /// </summary>
        public bool ViewCanSignals { get { return _icData.UserInfo.UserRoles.Contains("IC_VIEW_CAN_SIGNALS"); } }

        /// <summary>
        /// Only stores the context; ProfileData stays null until ShowData.
        /// </summary>
        public DetailsModel(InstallationCenterData icData)
        {
            _icData = icData;
        }

        /// <summary>
        /// A null ID returns false before ProfileData is touched. The null-conditional chain in
        /// each caller yields a null ID whenever ProfileData or Profile is null, which keeps the
        /// unguarded lookup below safe to reach.
        /// </summary>
        private bool CanMessageEnabled(SignalType type, string name, System.Guid? msgId)
        {
            if (msgId == null)
                return false;
            // An entry counts unless its deleted flag is true, and the first live match wins.
            CanMessage canMsg = ProfileData.CanMessages.Where(x => x.canMessageID == msgId && x.deleted != true).FirstOrDefault();
            if (canMsg != null)
            {
                canMsg.Name = name;
                canMsg.SignalType = type;
                SetIsExtended(canMsg);
                return true;
            }
            return false;
        }

        private bool CanReverseEnabled()
        {
            // Lower-casing both sides makes the field-name match case-insensitive, so
            // "ReverseGear" and "reversegear" both match.
            ProfileCanMessage canMsg = ProfileData?.Profile?.vehicleSignalsProfileCanMessages?.Where(x => x.fieldName.ToLower() == "reverseGear".ToLower()).FirstOrDefault();
            if (canMsg == null)
                return false;
            canMsg.Name = "Reverse Gear";
            canMsg.SignalType = SignalType.Reverse;

            SetIsExtended(canMsg);
            // Unlike the other CAN signals, the reverse message is appended to
            // ProfileData.CanMessages, once however often ReverseCAN is read.
            if (!ProfileData.CanMessages.Contains(canMsg))
                ProfileData.CanMessages.Add(canMsg);
            return true;
        }

        /// <summary>
        /// Extended is true when the bus name equals J1939 or ECAN, compared case-insensitively
        /// through ToUpper on both sides. A null Profile makes both comparisons false.
        /// </summary>
        private void SetIsExtended(CanMessage canMsg)
        {
            canMsg.IsExtended = ProfileData.Profile?.signalcommunicationbustype.signalCommunicationBusName.ToUpper() == "J1939".ToUpper() ||
                                 ProfileData.Profile?.signalcommunicationbustype.signalCommunicationBusName.ToUpper() == "ECAN".ToUpper();
        }

        /// <summary>
        /// A null record hides the details but leaves the previous ProfileData in place and raises
        /// none of the grouped notifications below.
        /// </summary>
        public void ShowData(ProfileData profileData)
        {
            ViewDetails = profileData != null;
            if (!ViewDetails) return;

            ProfileData = profileData;

            PropertiesChange(new string[]{nameof(SpeedAnalog), nameof(BlinkerRAnalog), nameof(BlinkerLAnalog), nameof(WipersAnalog), nameof(BrakeAnalog), nameof(HighBeamAnalog), "IHCAvailable" });
            // Notifying these makes bound views read the CAN getters, which is what annotates the
            // matching messages and appends the reverse message to CanMessages.
            PropertiesChange(new string[] {nameof(SpeedCAN), nameof(BlinkerRCAN), nameof(BlinkerLCAN), nameof(WipersCAN), nameof(BrakeCAN), nameof(HighBeamCAN), nameof(ReverseCAN) });
            PropertiesChange(new string[] {nameof(CanHighWireDesc), nameof(CanLowWireDesc), nameof(CanHighODBII), nameof(CanLowODBII), nameof(CanBaudRate), nameof(CanDescription) });
            PropertiesChange(new string[] {nameof(Pictures), nameof(AnalogSignals) });
        }

        /// <summary>
        /// Raises one change notification per name, in array order.
        /// </summary>
        private void PropertiesChange(string[] properties)
        {
            foreach (var property in properties)
                OnPropertyChanged(property);
        }
    }

    /// <summary>
    /// One analog signal row; Image stays null when no picture path is set.
    /// </summary>
    public class AnalogSignal
    {
        public string Signal { get; set; }
        public string Description { get; set; }
        public BitmapImage Image { get; set; }
    }

    /// <summary>
    /// A picture paired with its caption, such as "Manufacturer", "Vehicle" or "Profile picture".
    /// </summary>
    public class BitmapImageWithInfo
    {
        public BitmapImage Image { get; set; }
        public string Info { get; set; }

        public BitmapImageWithInfo(BitmapImage image, string info)
        {
            Image = image;
            Info = info;
        }
    }
}
