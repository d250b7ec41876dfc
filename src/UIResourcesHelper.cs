/*
 * Maps feed items and client actions to sprites loaded from Resources by path, and maps feed items
 * to colors. An item's type picks one of three category colors, and a new-or-read flag picks the
 * background and text shades.
 */
using GameLogic;
using UnityEngine;

/// <summary>
/// Sprites by name from Resources, and the feed's small palette.
/// </summary>
public static class UIResourcesHelper
{
	static readonly Color s_battleColor = new Color(0.8f, 0.25f, 0.2f);
	static readonly Color s_allianceColor = new Color(0.2f, 0.45f, 0.85f);
	static readonly Color s_worldColor = new Color(0.25f, 0.7f, 0.35f);
	static readonly Color s_newColor = new Color(1f, 0.95f, 0.8f);
	static readonly Color s_readColor = new Color(0.9f, 0.9f, 0.9f);
	static readonly Color s_newTextColor = new Color(0.1f, 0.1f, 0.1f);
	static readonly Color s_readTextColor = new Color(0.5f, 0.5f, 0.5f);

	public static Sprite GetFeedItemIcon(FeedItem feedItem)
	{
		// The path ends in the enum's name, for example "FeedIcons/BattleTookPlace".
		return Resources.Load<Sprite>("FeedIcons/" + feedItem.type);
	}

	/// <summary>A won or lost mark for battles, null for the rest.</summary>
	public static Sprite GetFeedSecondaryItemIcon(FeedItem feedItem)
	{
		// The as cast gives null for any other data and for null data, so those items get no
		// sprite.
		var battle = feedItem.data as BattleFeedItemData;
		return battle == null ? null : Resources.Load<Sprite>(battle.isWon ? "FeedIcons/BattleWon" : "FeedIcons/BattleLost");
	}

	public static Sprite GetClientActionIcon(IClientAction action)
	{
		// The path uses the runtime class name, so each concrete action type needs its own sprite.
		// A null action throws.
		return Resources.Load<Sprite>("ActionIcons/" + action.GetType().Name);
	}

	public static Color GetFeedItemIconBackgroundColor(FeedItem feedItem)
	{
		switch (feedItem.type)
		{
			case FeedItemType.BattleTookPlace:
			case FeedItemType.ColonyConquerComplete:
			case FeedItemType.ColonyConquerDisrupted:
			case FeedItemType.ShardKeepLooted:
			case FeedItemType.RebellionSuccess:
			case FeedItemType.YouHaveBeenForceRelocated:
				return s_battleColor;
			case FeedItemType.AllianceApplication:
			case FeedItemType.AllianceInvitation:
			case FeedItemType.PlayerJoinedAlliance:
			case FeedItemType.ResourcesGainedFromAllianceMember:
				return s_allianceColor;
			// Every type not listed above gets s_worldColor.
			default:
				return s_worldColor;
		}
	}

	public static Color GetFeedItemBackgroundColor(FeedItem feedItem, bool isNew, bool side = false)
	{
		// With side set, the category color is used whatever isNew is. Otherwise isNew chooses
		// between s_newColor and s_readColor.
		return side ? GetFeedItemIconBackgroundColor(feedItem) : isNew ? s_newColor : s_readColor;
	}

	public static Color GetFeedItemTimeTextColor(FeedItem feedItem, bool isNew)
	{
		// feedItem is not read; only isNew decides, and the world icon color below gives the same
		// result.
		return isNew ? s_newTextColor : s_readTextColor;
	}

	public static Color GetFeedItemWorldIconColor(FeedItem feedItem, bool isNew)
	{
		return isNew ? s_newTextColor : s_readTextColor;
	}

	public static Sprite GetLoginIcon()
	{
		return Resources.Load<Sprite>("Icons/Login");
	}
}
