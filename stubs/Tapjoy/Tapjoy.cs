// Stand-in for the Tapjoy plugin: its connect event, which never fires here (no offer wall server).
using System;

namespace TapjoyUnity
{
	public class Tapjoy
	{
		public static event Action OnConnectSuccess;
	}
}
