/*
 * Tracks a GPS device for binding: position, status text, a received-message count, and two timers
 * that move StatusCode to an error when data stops or arrives too slowly. Callers restart the
 * 5-second watchdog with ResetTimer on each message and, after initMessageCountTimer, restart the
 * counting window with ResetMessageCountTimer.
 */
using System.Timers;

namespace Peripherals.Stages.Models
{
	public class GpsModel : PeripheralsBaseModel
	{
		private Timer MessageCountTimer;

		private string _deviceStatus;
		public string DeviceStatus
		{
			get { return this._deviceStatus; }
			set { base.SetField(ref _deviceStatus, value); }
		}
		private string _latitude;
		public string Latitude
		{
			get { return this._latitude; }
			set { base.SetField(ref _latitude, value); }
		}
		private string _longitude;
		public string Longitude
		{
			get { return this._longitude; }
			set { base.SetField(ref _longitude, value); }
		}

		/// <summary>
		/// Watchdog that does not run until the first ResetTimer call, then raises GPSMissingNMEA
		/// if 5000 ms pass without another reset.
		/// </summary>
		private readonly Timer _timer = new Timer(5000);
		public PeripheralStatusCode LastStatusNMEA { get; set; } = PeripheralStatusCode.None;
		public PeripheralStatusCode LastStatusPPS { get; set; } = PeripheralStatusCode.None;

		private int _messageCount;
		public int MessageCount
		{
			get { return this._messageCount; }
			set
			{
				base.SetField(ref _messageCount, value);
			}
		}

		public GpsModel()
		{
			this._timer.Elapsed += Timer_Elapsed;
		}

		/// <summary>
		/// Must run before ResetMessageCountTimer, which otherwise has no timer to restart.
		/// </summary>
		public void initMessageCountTimer(int timespan)
		{
			this.MessageCountTimer = new Timer(timespan);
			this.MessageCountTimer.Elapsed += MessageCountTimer_Elapsed;
		}

		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			this.StatusCode = PeripheralStatusCode.GPSMissingNMEA;
		}

		public void ResetTimer()
		{
			this._timer.Stop();
			this._timer.Start();
		}

		private void MessageCountTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Only an OK status is downgraded, so an error already set, such as GPSMissingNMEA, is
			// kept.
			if (this.StatusCode == PeripheralStatusCode.OK)
			{
				this.StatusCode = PeripheralStatusCode.GPSLowFrequency;
			}
			this._messageCount = 0;
		}

		public void ResetMessageCountTimer()
		{
			this.MessageCount = 0;
			
			this.MessageCountTimer.Stop();
			this.MessageCountTimer.Start();
		}
	}
}
