/*
 * Peripheral states; each stored code's name is a resource key for its display text, and None is
 * never stored.
 */
namespace Peripherals.Stages.Models
{
	public enum PeripheralStatusCode
	{
		None,
		Empty,
		OK,
		ReadFileFailed,
		NoData,
		ErrorData,
		GPSNoReception,
		GPSInvalidPPS,
		GPSNoReceptionAndInvalidPPS,
		GPSMissingNMEA,
		GPSTxtError,
		GPSLowFrequency,
		GyroOutOfBoundaries,
		GSMProviderMissing,
		GSMIpAddressMissing,
		GSMDataMissing,
		GSMNoResponse,
		GSMErrorInResponse,
		NoVideo
	}
}
