/*
 * Generic delegate for handlers receiving one object of type T.
 */
using UnityEngine;

namespace Utils
{
	public delegate void ObjectNotification<T>
	(
		T obj
	);
}
