// Stand-in for the Android Native plugin's SA.Common.Pattern.Singleton: one kept object carrying the component.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		/// <summary>
		/// The one T, made on first use on a new GameObject kept across scene loads; made again
		/// if that object was destroyed.
		/// </summary>
		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					instance = obj.AddComponent<T>();
					Object.DontDestroyOnLoad(obj);
				}
				return instance;
			}
		}
	}
}
