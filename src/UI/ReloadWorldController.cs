/*
 * A scene singleton. On a failed world reply it opens a one-button "Error" dialog with the reply's
 * error text and leaves WorldState.main unchanged.
 */
using GameLogic;
using Network;

namespace UI
{
	public class ReloadWorldController : SceneSingleton<ReloadWorldController>
	{
		/// <summary>Fetches the session user's world into WorldState.main.</summary>
		public void ReloadWorld()
		{
			WorldClientContainer.instance.client.GetWorld((success, error, world) =>
			{
				if (success)
					WorldState.main.Load(world);
				else
					NewConfirmationDialogBuilder.ShowError("Error", "Unable to load world: " + error, "OK");
			});
		}
	}
}
