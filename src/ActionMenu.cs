/*
 * Builds a simple popup menu. Build stores a title, an icon and a list of actions; Show destroys
 * the previous entries, creates one Text object per action under the menu and activates it; Choose
 * hides the menu and then runs the chosen callback. Build has to run before Show or Choose,
 * because both read m_actions. GenericMenuActions supplies a player's menu with a single entry
 * that asks ClientActionExecutor to move the map to that player's home colony.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using UnityEngine;
using UnityEngine.UI;

public class MenuAction
{
	public string title;
	public Action callback;
}

/// <summary>
/// A titled menu with one entry per action; choosing one hides the menu and runs it.
/// </summary>
public class ActionMenu : SceneSingleton<ActionMenu>
{
	public Text titleText;
	public Image icon;
	string m_title;
	Sprite m_icon;
	List<MenuAction> m_actions;
	List<GameObject> m_entries = new List<GameObject>();

	protected override void Awake()
	{
		base.Awake();
		// The menu starts hidden and appears only when Show activates it.
		gameObject.SetActive(false);
	}

	public ActionMenu Build(string name, List<MenuAction> actions, Sprite icon = null)
	{
		m_title = name;
		m_actions = actions;
		m_icon = icon;
		return this;
	}

	public void Show()
	{
		titleText.text = m_title;
		icon.sprite = m_icon;
		// Entries from an earlier Show are destroyed first, so reopening the menu does not stack
		// duplicate entries.
		m_entries.ForEach(Destroy);
		m_entries = m_actions.Select(action =>
		{
			var entry = new GameObject(action.title);
			entry.AddComponent<Text>().text = action.title;
			entry.transform.SetParent(transform);
			return entry;
		}).ToList();
		gameObject.SetActive(true);
	}

	public void Choose(int index)
	{
		gameObject.SetActive(false);
		m_actions[index].callback();
	}
}

public static class GenericMenuActions
{
	public static List<MenuAction> GetGenericPlayerMenuActions(Player player)
	{
		var home = GameLogicLookupHelpers.GetHomeColony(player);
		return new List<MenuAction>
		{
			new MenuAction { title = "Go to home colony", callback = () => SceneSingleton<ClientActionExecutor>.main.ExecuteAction(new GoToWorldObjectAction { objectID = home.worldObjectID }) },
		};
	}
}
