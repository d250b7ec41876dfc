/*
 * Invokes an action only when it is not null; otherwise it does nothing.
 */
using System;

namespace Utils
{
	public static class ActionUtils
	{
		public static void CallIfNotNull(Action action)
		{
			if (action != null)
				action();
		}
	}
}
