/*
 * Single-method contract for anything that can be told to refresh.
 */
using UnityEngine;

namespace Prinovio.UI
{
	public interface IRefreshable
	{
		void Refresh();
	}
}
