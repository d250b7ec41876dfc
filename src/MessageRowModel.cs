using GameLogic;

/// <summary>
/// A chat row's message. Two models of one message are equal.
/// </summary>
public class MessageRowModel
{
	public int messageID;
	public int fromPlayerID;
	public string body;
	public int timestamp;
	public IClientAction action;

	public static MessageRowModel FromMessage(Message message)
	{
		return new MessageRowModel { messageID = message.messageID, fromPlayerID = message.fromPlayerID, body = message.body, timestamp = message.timestamp, action = message.action };
	}

	public override bool Equals(object obj)
	{
		return obj is MessageRowModel other && other.messageID == messageID;
	}

	public override int GetHashCode()
	{
		return messageID;
	}
}
