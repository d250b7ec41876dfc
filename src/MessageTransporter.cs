using System;
using System.Collections.Generic;
using GameLogic;
using Network;
using UnityEngine.Events;
using SendIndicator = MessageRowCell.MessageSendIndicator;

/// <summary>
/// Sends the viewer's chat messages: each goes into WorldState.main at once, then to the world
/// server, whose reply marks it Sent or Failed.
/// </summary>
public class MessageTransporter
{
	[Serializable]
	public class MessageResponseEvent : UnityEvent<MessageRowModel> { }

	public MessageResponseEvent onReceivedServerResponse = new MessageResponseEvent();
	Dictionary<int, SendIndicator> m_sendIndicators = new Dictionary<int, SendIndicator>();
	static int s_nextLocalMessageID = -1;

	public void SendMessage(string body)
	{
		var message = new Message
		{
			messageID = s_nextLocalMessageID--,
			fromPlayerID = WorldState.main.profile.player.playerID,
			body = body,
			timestamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
		};
		m_sendIndicators[message.messageID] = SendIndicator.Sending;
		WorldState.main.AddOrUpdateMessage(message);
		Send(message);
	}

	public void ResendMessage(MessageRowModel message)
	{
		Send(WorldState.main.messages[message.messageID]);
	}

	void Send(Message message)
	{
		m_sendIndicators[message.messageID] = SendIndicator.Sending;
		WorldClientContainer.instance.client.TakeMessage(message, success =>
		{
			m_sendIndicators[message.messageID] = success ? SendIndicator.Sent : SendIndicator.Failed;
			onReceivedServerResponse.Invoke(MessageRowModel.FromMessage(message));
		});
	}

	/// <summary>Sent for any message this transporter did not send.</summary>
	public SendIndicator GetMessageSendIndicator(MessageRowModel message)
	{
		return m_sendIndicators.GetValueOrDefault(message.messageID, SendIndicator.Sent);
	}
}
