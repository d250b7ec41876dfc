using UnityEngine;

/// <summary>
/// The scene's one instance of T, set when it wakes.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : SceneSingleton<T>
{
	public static T main;

	protected virtual void Awake()
	{
		main = (T)this;
	}
}
