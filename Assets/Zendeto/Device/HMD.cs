namespace Zendeto.Device
{
	/// <summary>
	/// A head-mounted display: the one device the factory picks.
	/// </summary>
	internal interface HMD : Device
	{
	}
}
