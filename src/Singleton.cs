/// <summary>
/// One plain instance of T, made on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
	static T s_instance;

	public static T instance { get { return s_instance ?? (s_instance = new T()); } }
}
