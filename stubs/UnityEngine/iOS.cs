// Part of the engine stand-in: the UnityEngine.iOS namespace, which the code only names in a using directive.
namespace UnityEngine.iOS
{
	// Only here so that `using UnityEngine.iOS;` resolves; the game never runs as an iOS player.
	public static class Device
	{
	}
}
