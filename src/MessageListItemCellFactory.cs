/*
 * Builds and sizes message rows. A sender ID of 0 marks a server message, which uses a single
 * dedicated cell. Player messages use one of four prefabs, chosen by whether the local player sent
 * the message and whether the row above is a message from the same non-server sender. Cells come
 * from the table's reuse pool, or are instantiated when the pool has none. Height requests use the
 * same prefab choice as cell requests, so measured heights match the cells returned.
 */
using UnityEngine;
using System;
using Prinovio;
using GameLogic;

public class MessageListItemCellFactory : ListItemCellFactory
{
	[NotNull]
	[SerializeField]
	ServerMessageRowCell m_serverMessageRowCell;

	public MessageRowCell m_myMessageRowPrefab;
	public MessageRowCell m_otherMessageRowPrefab;
	public MessageRowCell m_myContinuationMessageRowPrefab;
	public MessageRowCell m_otherContinuationMessageRowPrefab;

	protected virtual void HandleMessageRowCellClicked(MessageRowModel message)
	{
	}

	protected virtual void HandleMessageProfileImageClicked(Player player)
	{
		if (player == null)
			return;
		
		SceneSingleton<ActionMenu>.main.Build(
			name: PlayerTextSource.GetLongDisplayName(player, withTag: true), 
			actions: GenericMenuActions.GetGenericPlayerMenuActions(player)).Show ();
	}

	public override ListItemModel.Type[] handledItemTypes 
	{
		get
		{
			return new[]{ListItemModel.Type.Message};
		}
	}

	bool IsServerMessage(MessageRowModel message) { return message.fromPlayerID == 0; }

	public override TableViewCell GetCellForListItem (int row)
	{
		var message = (MessageRowModel)itemListController.listItems[row].content;

		if(IsServerMessage(message))
		{
			var result = itemListController.tableView.GetReusableCell(m_serverMessageRowCell.reuseIdentifier) as ServerMessageRowCell;
			if (result == null) 
				result = UnityEngine.Object.Instantiate (m_serverMessageRowCell);
			result.SetServerMessage(message.body);

			return result;
		}

		var messageRowCellPrefab = GetMessageRowCellPrefabForMessage(row);

		var cell = itemListController.tableView.GetReusableCell(messageRowCellPrefab.reuseIdentifier) as MessageRowCell;
		// Listeners are wired only on fresh instances; reused cells keep theirs, so handlers are
		// not added twice.
		if(cell == null)
		{
			cell = UnityEngine.Object.Instantiate(messageRowCellPrefab);
		
			cell.onApproveJoinRequest.AddListener(HandleApproveJoinRequested);
			cell.onGoToPointClicked.AddListener(HandleGoToPointClicked);
			cell.onShowBattleRequested.AddListener(HandleShowBattleRequested);
			cell.onCellClicked.AddListener(HandleMessageRowCellClicked);
			cell.onImageClicked.AddListener(HandleMessageProfileImageClicked);
			cell.onMessageResendRequested.AddListener(HandleResendMessageRequested);
		}

		var rt = cell.transform as RectTransform;
		// Stretches the cell to the table view's current width before it is filled.
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((RectTransform)itemListController.tableView.transform).rect.width);

		// Example: with a last-seen timestamp of 100, messages at 100 and later are marked new.
		cell.isNew = message.timestamp >= itemListController.lastSeenTimestamp;

		cell.message = message;

		PostProcessTableViewCell(cell, row);

		cell.gameObject.name = "Row_" + row;

		return cell;
	}

	public override float GetHeightForListItem (int row)
	{
		var message = GetMessage(row);
		float requiredHeight;
		if(IsServerMessage(message))
		{
			requiredHeight = m_serverMessageRowCell.GetRequiredCellHeightForMessage(message.body);
		}
		else
			requiredHeight = GetMessageRowCellPrefabForMessage(row).GetRequiredCellHeightForMessage(message);

		return requiredHeight;
	}

	/// <summary>
	/// Row 0 asks GetMessage for row -1 and gets null. A padding or separator row above also gives
	/// null. Either case starts a new group.
	/// </summary>
	protected MessageRowCell GetMessageRowCellPrefabForMessage(int row)
	{
		var curMessage = GetMessage(row);
		var prevMessage = GetMessage(row - 1);

		if(prevMessage == null || !AreMessagesRelated(curMessage, prevMessage))
			return GetStartMessageGroupPrefab(curMessage);

		return GetContinuationMessagePrefab(curMessage);
	}

	void HandleApproveJoinRequested(IClientAction action)
	{
		SceneSingleton<ClientActionExecutor>.main.ExecuteAction(action);
	}

	void HandleShowBattleRequested(IClientAction action)
	{
		SceneSingleton<ClientActionExecutor>.main.ExecuteAction(action);
	}

	void HandleGoToPointClicked(IClientAction action)
	{
		SceneSingleton<ClientActionExecutor>.main.ExecuteAction(action);
	}

	/// <summary>
	/// Starts a resend, then finds the row by Equals and marks its cell as Sending.
	/// </summary>
	public void HandleResendMessageRequested(MessageRowModel failedMessage)
	{
		itemListController.messageTransporter.ResendMessage(failedMessage);

		int index = itemListController.listItems.FindIndex(li => 
			{
				return li.type == ListItemModel.Type.Message && li.content.Equals(failedMessage);
			});

		var cell = itemListController.tableView.GetCellAtRow(index) as MessageRowCell;
		cell.SetSendMessageIndicator(MessageRowCell.MessageSendIndicator.Sending);
	}

	MessageRowCell GetStartMessageGroupPrefab(MessageRowModel message)
	{
		bool isMine = message.fromPlayerID == WorldState.main.profile.player.playerID;
		if(isMine)
			return m_myMessageRowPrefab;
		return m_otherMessageRowPrefab;
	}

	MessageRowCell GetContinuationMessagePrefab(MessageRowModel message)
	{
		bool isMine = message.fromPlayerID == WorldState.main.profile.player.playerID;
		if(isMine)
			return m_myContinuationMessageRowPrefab;
		return m_otherContinuationMessageRowPrefab;
	}

	protected virtual void PostProcessTableViewCell(MessageRowCell cell, int row)
	{
		if (cell.hasSendIndicator)
			cell.SetSendMessageIndicator(itemListController.messageTransporter.GetMessageSendIndicator(cell.message));
	}

	/// <summary>
	/// Returns null for negative rows and for rows that are not messages.
	/// </summary>
	MessageRowModel GetMessage(int row)
	{
		if(row < 0)
			return null;

		var item = itemListController.listItems[row];

		if(item.type == ListItemModel.Type.Message)
			return (MessageRowModel)item.content;

		return null;
	}

	bool AreMessagesRelated(MessageRowModel first, MessageRowModel second)
	{
		// Server messages never group, even when they are consecutive.
		return first.fromPlayerID == second.fromPlayerID && first.fromPlayerID != 0; //playerID == 0 is the server
	}
}
