/*
 * Holds the modem, SIM and network details read from a GSM device, plus the last response text and
 * the brush it is drawn with. Each setter goes through SetField so bound views can refresh, and
 * status handling comes from the shared base model.
 */
using System.Windows.Media;

namespace Peripherals.Stages.Models
{
	public class GsmModel : PeripheralsBaseModel
	{
		private string _modemIMEI;
		public string ModemIMEI
		{
			get { return this._modemIMEI; }
			set { base.SetField(ref _modemIMEI, value); }
		}
		private string _modemModel;
		public string ModemModel
		{
			get { return this._modemModel; }
			set { base.SetField(ref _modemModel, value); }
		}
		private string _simIMEI;
		public string SimIMEI
		{
			get { return this._simIMEI; }
			set { base.SetField(ref _simIMEI, value); }
		}
		private string _apn;
		public string Apn
		{
			get { return this._apn; }
			set { base.SetField(ref _apn, value); }
		}
		private string _firmwareVersion;
		public string FirmwareVersion
		{
			get { return this._firmwareVersion; }
			set { base.SetField(ref _firmwareVersion, value); }
		}
		private string _ipAddress;
		public string IpAddress
		{
			get { return this._ipAddress; }
			set { base.SetField(ref _ipAddress, value); }
		}
		private string _provider;
		public string Provider
		{
			get { return this._provider; }
			set { base.SetField(ref _provider, value); }
		}
		private string _response;
		public string Response
		{
			get { return this._response; }
			set { base.SetField(ref _response, value); }
		}
		/// <summary>
		/// Chosen by the caller to colour Response; nothing here assigns it, so it stays null until
		/// set.
		/// </summary>
		private Brush _responseColor;
		public Brush ResponseColor
		{
			get { return this._responseColor; }
			set { base.SetField(ref _responseColor, value); }
		}
	}
}
