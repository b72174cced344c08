// Part of the engine stand-in: UnityEngine's enums, with Unity's numbers for the values the code names.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha5 = 53,
		A = 97,
		R = 114,
		U = 117
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public enum TextureWrapMode
	{
		Repeat = 0
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
