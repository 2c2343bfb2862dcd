/*
 * Exposes the gyro yaw angle as a bindable value with shared status.
 */
namespace Peripherals.Stages.Models
{
	public class GyroModel : PeripheralsBaseModel
	{
		private double _yaw;
		public double Yaw
		{
			get { return this._yaw; }
			set { base.SetField(ref _yaw, value); }
		}
	}
}
