/*
 * Table cells for chat. MessageRowCell fills its texts when its message is assigned, and forwards
 * clicks as UnityEvents that carry the message, its sender or its action. ServerMessageRowCell
 * shows a server message body on its own. Both measure a row's height by putting the body into
 * their text and adding a fixed margin, so measuring overwrites the text that is shown.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using Network;
using Prinovio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A chat message: sender, body and time, a new mark, a send indicator where the prefab has one,
/// and an action button for a message that carries an action.
/// </summary>
public class MessageRowCell : TableViewCell
{
	public enum MessageSendIndicator { Sending, Sent, Failed }

	[Serializable] public class ClientActionEvent : UnityEvent<IClientAction> { }
	[Serializable] public class MessageEvent : UnityEvent<MessageRowModel> { }
	[Serializable] public class PlayerEvent : UnityEvent<Player> { }

	public ClientActionEvent onApproveJoinRequest, onGoToPointClicked, onShowBattleRequested;
	public MessageEvent onCellClicked, onMessageResendRequested;
	public PlayerEvent onImageClicked;

	public bool hasSendIndicator;
	[SerializeField] Text m_nameText, m_bodyText, m_timeText, m_sendIndicatorText;
	[SerializeField] GameObject m_newMark, m_resendButton, m_actionButton;
	[SerializeField] float m_margins = 40f;
	MessageRowModel m_message;

	/// <summary>
	/// isNew reads and writes the new mark's own active flag.
	/// </summary>
	public bool isNew { get { return m_newMark.activeSelf; } set { m_newMark.SetActive(value); } }

	public MessageRowModel message
	{
		get { return m_message; }
		set
		{
			m_message = value;
			// A sender who is not loaded shows as "Player" and the id; the server's id 0 gives
			// "Player 0".
			var sender = WorldState.main.players.GetValueOrDefault(value.fromPlayerID, null);
			m_nameText.text = sender != null ? PlayerTextSource.GetLongDisplayName(sender, true) : "Player " + value.fromPlayerID;
			m_bodyText.text = value.body;
			// The world timestamp is shown as a 24-hour hour and minute.
			m_timeText.text = WorldClientContainer.instance.ConvertWorldTimestampToDate(value.timestamp).ToString("HH:mm");
			m_actionButton.SetActive(value.action != null);
		}
	}

	public void SetSendMessageIndicator(MessageSendIndicator indicator)
	{
		m_sendIndicatorText.text = indicator.ToString();
		// The resend button is shown only for a failed send.
		m_resendButton.SetActive(indicator == MessageSendIndicator.Failed);
	}

	public float GetRequiredCellHeightForMessage(MessageRowModel message)
	{
		m_bodyText.text = message.body;
		// For example, a body whose preferred height is 36 gives 36 + 40 = 76.
		return m_bodyText.preferredHeight + m_margins;
	}

	public void OnCellClicked() { onCellClicked.Invoke(m_message); }
	public void OnResendClicked() { onMessageResendRequested.Invoke(m_message); }
	/// <summary>
	/// The event gets null when the sender is not loaded.
	/// </summary>
	public void OnImageClicked() { onImageClicked.Invoke(WorldState.main.players.GetValueOrDefault(m_message.fromPlayerID, null)); }

	public void OnActionClicked()
	{
		var action = m_message.action;
		// Join requests and battles have their own events; any other action, including going to an
		// object, goes to onGoToPointClicked.
		var clicked = action is ApproveJoinAllianceRequestAction ? onApproveJoinRequest : action is ShowBattleAction ? onShowBattleRequested : onGoToPointClicked;
		clicked.Invoke(action);
	}
}

/// <summary>
/// A message from the server, on its own.
/// </summary>
public class ServerMessageRowCell : TableViewCell
{
	[SerializeField] Text m_text;
	/// <summary>
	/// The server row adds 20 to the text height, half of a player message's default 40.
	/// </summary>
	[SerializeField] float m_margins = 20f;

	public void SetServerMessage(string body)
	{
		m_text.text = body;
	}

	public float GetRequiredCellHeightForMessage(string body)
	{
		m_text.text = body;
		return m_text.preferredHeight + m_margins;
	}
}
