using GameLogic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's tabs. The real map, home and battle screens are not part of this code: each records
/// what it shows in a label.
/// </summary>
public class GameTabsViewController : SceneSingleton<GameTabsViewController>
{
	public MapViewController mapViewController;
	public Text tabLabel;

	public void ShowHomeTab(StructureType structureType)
	{
		tabLabel.text = "Home: " + structureType;
	}

	public void ShowBattleReport(int battleID)
	{
		tabLabel.text = "Battle report " + battleID;
	}
}

public class MapViewController : MonoBehaviour
{
	public Text label;
	public WorldObjectID highlightedObject;

	public void HighlightWorldObject(WorldObjectID objectID, bool moveTo)
	{
		highlightedObject = objectID;
		label.text = "Map: " + objectID.type + " " + objectID.id + (moveTo ? ", moved to" : "");
	}
}
