using UnityEngine;
using UnityEngine.UI;

public enum ToastType { LoggedIn, LoggedOut }

/// <summary>
/// Shows one message with its type's icon for a few seconds.
/// </summary>
public class ToastManager : SceneSingleton<ToastManager>
{
	public Text messageText;
	public Image icon;
	public float duration = 3f;

	protected override void Awake()
	{
		base.Awake();
		Hide();
	}

	public static void ShowInfoToast(ToastType type, string message)
	{
		main.messageText.text = message;
		main.icon.sprite = Resources.Load<Sprite>("Toast/" + type);
		main.gameObject.SetActive(true);
		main.CancelInvoke("Hide");
		main.Invoke("Hide", main.duration);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
