// Stand-in for the Tapjoy SDK: Connect succeeds.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static bool IsConnected { get; private set; }
		public static void Connect() { IsConnected = true; }
	}
}
