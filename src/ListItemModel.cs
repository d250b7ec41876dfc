/*
 * One list row: a type tag, a content object that depends on the type, and a timestamp that
 * separators and padding copy.
 */
using System;
using GameLogic;

[Serializable]
public class ListItemModel
{	
	public enum Type
	{
		Message,
		FeedItem,
		DateSeparator,
		UnreadSeparator,
		Padding,
	}

	public Type type;

	/// <summary>
	/// Content is excluded from serialization, so only type and timestamp survive it.
	/// </summary>
	[NonSerialized]
	public object content; //can hold MessageRowModel, FeedItem, int, DateTime or NULL
	public int timestamp;

	public static ListItemModel FromMessage(Message m)
	{
		ListItemModel result = new ListItemModel();

		result.type = ListItemModel.Type.Message;
		result.content = MessageRowModel.FromMessage(m);
		result.timestamp = m.timestamp;

		return result;
	}

	public static ListItemModel FromFeedItem(FeedItem feedItem)
	{
		return new ListItemModel{ type = ListItemModel.Type.FeedItem, content = feedItem, timestamp = feedItem.creationTime};

	}
}
