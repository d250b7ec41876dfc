/*
 * Base controller for a popup list drawn by a TableView, where subclasses supply the rows and a
 * set of cell factories draw them. Awake maps each list item type to the factory that handles it.
 * Start subscribes to world-state and synchronizer events. While the popup is active, a relevant
 * new or changed message or feed item triggers Refresh. Refresh rebuilds m_listItems through
 * GenerateItemList, lets every factory post-process that shared list in place, then reloads the
 * table. As the table's data source, the controller sends each row's cell and height request to
 * the factory registered for that row's type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Prinovio;
using Prinovio.UI;
using GameLogic;

public abstract class ItemListController : MonoBehaviour, IRefreshable, ITableViewDataSource
{
	[NotNull]
	[SerializeField]
	protected RectTransform m_popupView;

	[SerializeField]
	InputField m_messageInputField;

	[SerializeField]
	Button m_sendMessageButton;

	/// <summary>
	/// Updated from server responses; MessageListItemCellFactory marks a message as new when its
	/// timestamp is at or after this value.
	/// </summary>
	protected int m_lastSeenMessageTimestamp;

	[Serializable]
	public class UnityMessageEvent : UnityEvent<ListItemModel> { }; 

	protected bool scrollToEndOnRefresh = true;
	protected bool scrollToEndOnNewMessage = true;
	/// <summary>
	/// ScrollToEndImpl sets scrollY to scrollableHeight when this is true and to 0 when it is
	/// false.
	/// </summary>
	protected bool endIsBottom = true; //end is the end of scrollableHeight
	/// <summary>
	/// Show sets this and ScrollToEndImpl clears it, so only the first scroll after showing is
	/// unconditional.
	/// </summary>
	protected bool m_needToScrollToEnd = true;
	protected bool m_newMessagesOnBottom; //if false, new messages are on top

	public TableView m_tableView;

	[SerializeField]
	ListItemCellFactory[] m_cellFactories;
	/// <summary>
	/// If two factories list the same type, the one later in m_cellFactories wins. A row whose type
	/// has no factory makes the dictionary lookup throw.
	/// </summary>
	Dictionary<ListItemModel.Type, ListItemCellFactory> m_itemTypesToFactory;

	protected List<ListItemModel> m_listItems;
	public List<ListItemModel> listItems {get{return m_listItems;}}
	public TableView tableView { get { return m_tableView; }  }

	/// <summary>
	/// ScrollIfNeeded compares this with scrollableHeight, so later refreshes scroll to the end
	/// only when the content height has changed.
	/// </summary>
	protected float m_lastScrollPosition; //for when refreshed

	public int lastSeenTimestamp { get { return m_lastSeenMessageTimestamp; } }

	public MessageTransporter messageTransporter{ get; private set; }

	public UnityMessageEvent onReceivedRelevantListItem;

	/// <summary>
	/// Also gives each factory its back-reference, which the factories need before any cell or
	/// height is requested.
	/// </summary>
	protected virtual void Awake()
	{
		m_itemTypesToFactory = new Dictionary<ListItemModel.Type, ListItemCellFactory>(); 
		foreach(var cellFactory in m_cellFactories)
		{
			foreach(var itemType in cellFactory.handledItemTypes)
				m_itemTypesToFactory[itemType] = cellFactory;
			cellFactory.itemListController = this;
		}
	}

	/// <summary>
	/// The handlers added here are removed in OnDestroy.
	/// </summary>
	public virtual void Start()
	{
		messageTransporter = new MessageTransporter();
		messageTransporter.onReceivedServerResponse.AddListener(HandleMessageServerResponseReceived);

		WorldState.main.AddedMessage += HandleWorldStateAddedMessage;
		WorldState.main.ModifiedMessage += HandleWorldStateModifiedMessage;
		WorldState.main.AddedFeedItem += HandleWorldStateAddedFeedItem;
		WorldState.main.ModifiedFeedItem += HandleWorldStateModifiedFeedItem;

		CommunicationSynchronizer.main.FinishedLoadingCommunication += HandleFinishedLoadingCommunications;
	}

	protected virtual void HandleFinishedLoadingCommunications(WorldState obj){}

	private void HandleWorldStateAddedFeedItem (FeedItem obj)
	{
		HandleNewListItemCreated(ListItemModel.FromFeedItem(obj));
	}

	private void HandleWorldStateModifiedFeedItem (FeedItem obj)
	{
		HandleNewListItemCreated(ListItemModel.FromFeedItem(obj));
	}

	void HandleWorldStateAddedMessage (Message obj)
	{
		HandleNewListItemCreated(ListItemModel.FromMessage(obj));
	}

	void HandleWorldStateModifiedMessage (Message obj)
	{
		HandleNewListItemModified(ListItemModel.FromMessage(obj));
	}

	void HandleNewListItemCreated (ListItemModel listItem)
	{
		HandleNewListItemModified(listItem);
	}

	/// <summary>
	/// Events that arrive while the popup is hidden are dropped, because Show does a full Refresh.
	/// The base IsNewListItemRelevant returns false, so no refresh happens unless a subclass
	/// overrides it.
	/// </summary>
	private void HandleNewListItemModified (ListItemModel listItem)
	{
		if(!m_popupView.gameObject.activeInHierarchy)
			return;

		if(IsNewListItemRelevant(listItem))
		{
			onReceivedRelevantListItem.Invoke(listItem);
			Refresh();
		}
	}

	public virtual void OnDestroy()
	{
		// Only WorldState.main is null-checked; CommunicationSynchronizer.main is used without a
		// check.
		if (WorldState.main != null) {
			WorldState.main.AddedMessage -= HandleWorldStateAddedMessage;
			WorldState.main.ModifiedMessage -= HandleWorldStateModifiedMessage;
			WorldState.main.AddedFeedItem -= HandleWorldStateAddedFeedItem;
			WorldState.main.ModifiedFeedItem -= HandleWorldStateModifiedFeedItem;
		}

		CommunicationSynchronizer.main.FinishedLoadingCommunication -= HandleFinishedLoadingCommunications;
	}

	/// <summary>
	/// By default every row counts as read. For 5 items this returns 4, so
	/// SeparatorsItemCellFactory counts 0 unread rows and inserts no separator.
	/// </summary>
	public virtual int GetRowOfLastReadCommunication()
	{
		return m_listItems.Count - 1;
	}

	protected abstract List<ListItemModel> GenerateItemList();

	protected virtual void HandleListItemCellClicked(ListItemModel listItem)
	{
	}

	protected virtual bool IsNewListItemRelevant(ListItemModel listItem)
	{
		return false;
	}

	protected abstract void SendNewMessage(string body);

	/// <summary>
	/// Row indexes the post-processed list, so it includes padding and separator rows.
	/// </summary>
	public TableViewCell GetCellForRowInTableView (TableView tableView, int row)
	{
		var item = m_listItems[row];

		var cellFactory = m_itemTypesToFactory[item.type];

		return cellFactory.GetCellForListItem(row);
	}

	public float GetHeightForRowInTableView (TableView tableView, int row)
	{
		var item = m_listItems[row];
		var cellFactory = m_itemTypesToFactory[item.type];
		return cellFactory.GetHeightForListItem(row); 
	}

	public int GetNumberOfRowsForTableView (TableView tableView)
	{
		return m_listItems.Count;
	}

	/// <summary>
	/// Factories edit m_listItems in m_cellFactories order, and each later factory sees rows the
	/// earlier ones inserted. The data source is set and reloaded only after that, so the table
	/// reads the final list.
	/// </summary>
	public virtual void Refresh()
	{
		m_listItems = GenerateItemList();

		foreach(var cellFactory in m_cellFactories)
			cellFactory.PostProcessItemList();

		m_tableView.dataSource = this;
		m_tableView.ReloadData();

		if(scrollToEndOnRefresh)
			ScrollIfNeeded();
	}

	protected virtual void ScrollIfNeeded()
	{
		if(m_needToScrollToEnd)
		{
			ScrollToEnd();
		}
		else if(!endIsBottom)
		{
			Debug.LogWarning("Not fully supporting list where the end is the top");
			ScrollToEnd();
		}
		else if(Math.Abs(m_lastScrollPosition - tableView.scrollableHeight ) > 0.1f)
		{
			m_lastScrollPosition = tableView.scrollableHeight;
			ScrollToEnd();
		}
	}

	public void Hide()
	{
		m_popupView.gameObject.SetActive(false);
	}

	/// <summary>
	/// Refresh may already scroll using the old flag. Setting the flag afterwards makes sure that
	/// showing the popup always schedules a scroll to the end.
	/// </summary>
	public virtual void Show()
	{
		m_popupView.gameObject.SetActive(true);
		Refresh();
		m_needToScrollToEnd = true;
		ScrollIfNeeded();
	}

	public void HandleSendMessage()
	{
		// Whitespace-only input is ignored, but the untrimmed text is what gets sent.
		if(m_messageInputField.text.Trim().Length == 0)
			return;

		SendNewMessage(m_messageInputField.text);
		m_messageInputField.text = string.Empty;

		if(scrollToEndOnNewMessage)
			ScrollToEnd();
	}

	public void ScrollToEnd()
	{
		//scrolling should happed delayed because we layout is by order "Refresh" in case of adding 
		//items to the end of the list, the group layout was not set
		Invoke("ScrollToEndImpl", 0.01f); 
	}

	/// <summary>
	/// Runs through Invoke a moment after ScrollToEnd, so the table layout from the preceding
	/// Refresh is already in place.
	/// </summary>
	protected virtual void ScrollToEndImpl()
	{
		m_needToScrollToEnd = false;
		if(endIsBottom)
			m_tableView.scrollY = m_tableView.scrollableHeight;
		else
			m_tableView.scrollY = 0f;
	}

	public void HandleMessageServerResponseReceived(MessageRowModel message)
	{
		m_lastSeenMessageTimestamp = message.timestamp;

		// The row is found by Equals against the row model; FindIndex gives -1 if no message row
		// matches.
		int index = listItems.FindIndex(li => 
			{
				return li.type == ListItemModel.Type.Message && li.content.Equals(message);
			});

		var cell = m_tableView.GetCellAtRow(index) as MessageRowCell;

		if(cell != null && cell.hasSendIndicator)
		{
			cell.SetSendMessageIndicator(messageTransporter.GetMessageSendIndicator(message));
			// The delayed Refresh rebuilds the rows, and PostProcessTableViewCell reapplies the
			// send indicator from messageTransporter.
			Invoke("Refresh", 3.01f);
		}
	}

}
