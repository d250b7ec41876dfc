// The host's part that a scene file does in the engine: the scene objects, their serialized
// references, and the cell prefabs under an inactive root.
using Prinovio;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
	/// <summary>
	/// An inactive root, so the cell prefabs under it never run or show; the factories clone them.
	/// </summary>
	public readonly GameObject prefabs = new GameObject("Prefabs");
	public readonly ClientActionExecutor executor;
	public readonly CommunicationSynchronizer synchronizer;
	public readonly UI.ReloadWorldController reload;
	public readonly GameTabsViewController tabs;
	public readonly ActionMenu menu;
	public readonly ToastManager toast;
	public readonly FeedListController feed;
	public readonly ChatListController chat;
	public readonly InputField chatInput;
	public readonly AlphaLobbyController lobby;

	public Scene()
	{
		// The root is deactivated before any prefab is parented under it.
		prefabs.SetActive(false);
		executor = Add<ClientActionExecutor>();
		synchronizer = Add<CommunicationSynchronizer>();
		reload = Add<UI.ReloadWorldController>();
		tabs = Add<GameTabsViewController>();
		// ClientActionExecutor reaches the map through GameTabsViewController.main, so the map
		// controller is attached here.
		tabs.mapViewController = Add<MapViewController>();
		menu = Add<ActionMenu>();
		toast = Add<ToastManager>();
		// The feed popup gets feed rows 80 high plus date and unread separators.
		feed = Popup<FeedListController>(Factory<FeedListItemCellFactory>(("m_feedListRowPrefab", Prefab<FeedListRow>(80))), Separators());
		// Message rows are told apart only by reuse identifier, which also names each prefab;
		// padding cells are 10 high.
		chat = Popup<ChatListController>(
			Factory<MessageListItemCellFactory>(("m_serverMessageRowCell", Prefab<ServerMessageRowCell>(0)),
				("m_myMessageRowPrefab", Prefab<MessageRowCell>(0, "Mine")), ("m_otherMessageRowPrefab", Prefab<MessageRowCell>(0, "Other")),
				("m_myContinuationMessageRowPrefab", Prefab<MessageRowCell>(0, "MineContinued")),
				("m_otherContinuationMessageRowPrefab", Prefab<MessageRowCell>(0, "OtherContinued"))),
			Factory<PaddingCellFactory>(("m_paddingCellPrefab", Prefab<TableViewCell>(10))),
			Separators());
		// The chat popup's own children supply the input field that messages are typed into.
		chatInput = chat.GetComponentInChildren<InputField>();
		lobby = Add<AlphaLobbyController>();
	}

	static T Add<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

	T Prefab<T>(float height, string reuseIdentifier = null) where T : TableViewCell
	{
		var prefab = new GameObject(reuseIdentifier ?? typeof(T).Name);
		prefab.transform.SetParent(prefabs.transform);
		((RectTransform)prefab.transform).sizeDelta = new Vector2(300, height);
		var cell = prefab.AddComponent<T>();
		// Without an identifier the cell keeps its own reuse identifier.
		if (reuseIdentifier != null)
			Engine.Set(cell, "m_reuseIdentifier", reuseIdentifier);
		// Find looks up direct children by name, so each listed child and holder must already
		// exist on the prefab once the component is added, or the lookup gives null and SetParent
		// throws.
		if (cell is FeedListRow)
			foreach (var (child, parent) in new[] { ("m_secondaryIcon", "m_secondaryIconHolder"), ("m_buttonImg", "m_buttonHolder"),
				("m_timeTxtNew", "m_newBg"), ("m_worldIconNew", "m_newBg"), ("m_timeTxtOld", "m_oldBg"), ("m_worldIconOld", "m_oldBg") })
				prefab.transform.Find(child).SetParent(prefab.transform.Find(parent));
		// Only the Mine and MineContinued prefabs get a send indicator; every MessageRowCell here
		// is given an identifier, so StartsWith never sees null.
		if (cell is MessageRowCell messageCell)
			messageCell.hasSendIndicator = reuseIdentifier.StartsWith("Mine");
		return cell;
	}

	/// <summary>
	/// Each pair sets the factory's serialized field of that name to the prefab.
	/// </summary>
	static ListItemCellFactory Factory<T>(params (string field, object prefab)[] prefabs) where T : ListItemCellFactory
	{
		var factory = Add<T>();
		foreach (var (field, prefab) in prefabs)
			Engine.Set(factory, field, prefab);
		return factory;
	}

	/// <summary>
	/// Each call makes a new factory, so the feed and the chat get separate separator prefabs.
	/// </summary>
	ListItemCellFactory Separators() => Factory<SeparatorsItemCellFactory>(
		("m_dateCellPrefab", Prefab<DateSeparatorRowCell>(30)), ("m_unreadCommunicationSepratorCellPrefab", Prefab<UnreadCommunicationSeparatorRow>(30)));

	/// <summary>The controller's popup view (its first serialized child) holds the table view.</summary>
	static T Popup<T>(params ListItemCellFactory[] factories) where T : ItemListController
	{
		// The holder stays inactive until the factories and the table view are in place, since
		// Unity defers Awake and OnEnable of components on an inactive object.
		var holder = new GameObject(typeof(T).Name);
		holder.SetActive(false);
		var controller = holder.AddComponent<T>();
		Engine.Set(controller, "m_cellFactories", factories);
		controller.m_tableView = new GameObject("TableView").AddComponent<TableView>();
		controller.m_tableView.transform.SetParent(holder.transform.GetChild(0));
		((RectTransform)controller.m_tableView.transform).sizeDelta = new Vector2(300, 300);
		holder.SetActive(true);
		// Hide runs after activation, so the popup starts hidden but already set up.
		controller.Hide();
		return controller;
	}
}
