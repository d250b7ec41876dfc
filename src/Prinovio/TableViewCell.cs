using UnityEngine;

namespace Prinovio
{
	/// <summary>
	/// A row of a TableView. Clones of a prefab share its reuseIdentifier, the class name when unset.
	/// </summary>
	public class TableViewCell : MonoBehaviour
	{
		[SerializeField]
		string m_reuseIdentifier;

		public string reuseIdentifier { get { return string.IsNullOrEmpty(m_reuseIdentifier) ? GetType().Name : m_reuseIdentifier; } }
	}
}
