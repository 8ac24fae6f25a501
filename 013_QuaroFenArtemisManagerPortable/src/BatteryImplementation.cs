/*
 * Implements IBattery by passing reads straight through to the Xamarin.Essentials battery API.
 */
using QuaroFen.ArtemisManager.Interfaces;


namespace QuaroFen.ArtemisManager.Portable
{
	public class BatteryImplementation : IBattery
	{
		public BatteryImplementation() { }

		public double ChargeLevel { get => Xamarin.Essentials.Battery.ChargeLevel; }
	}
}
