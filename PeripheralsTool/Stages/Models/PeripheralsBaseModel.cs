/*
 * Gives every peripheral model a status code with derived display text and colour.
 */
using Apps.MVVM;

using System.Windows;
using System.Windows.Media;

namespace Peripherals.Stages.Models
{
	public abstract class PeripheralsBaseModel : BaseModel
	{
		private PeripheralStatusCode _statusCode = PeripheralStatusCode.Empty;
		public PeripheralStatusCode StatusCode
		{
			get { return this._statusCode; }
			set
			{
				// None means no change, so it is ignored and the previous code stays.
				if (value != PeripheralStatusCode.None)
				{
					this._statusCode = value;
					this.OnPropertyChanged("Status");
					this.OnPropertyChanged("StatusColor");
				}
			}
		}
		public string Status => this.StatusCode == PeripheralStatusCode.Empty ? "" : Application.Current.FindResource(StatusCode.ToString()).ToString();
		/// <summary>
		/// Black only when the localized text is exactly "OK"; any other text, including the empty
		/// text for Empty, shows red.
		/// </summary>
		public Brush StatusColor => this.Status == "OK" ? Brushes.Black : Brushes.Red;
	}
}
