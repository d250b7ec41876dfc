/*
 * Chained setters store a dialog's approve-button text, message and callbacks. Show then creates a
 * new object carrying a ConfirmationDialog, copies the stored values into its texts and actions,
 * and returns it. ShowError runs the same steps for a titled, one-button message with no parent. A
 * window-close action can be attached to the returned dialog afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewConfirmationDialogBuilder
{
	string m_approveText;
	string m_topText;
	Action m_onApprove;
	Action m_onDismiss;

	public NewConfirmationDialogBuilder(string approveText)
	{
		m_approveText = approveText;
	}

	public NewConfirmationDialogBuilder SetMessageTopText(string text) { m_topText = text; return this; }
	public NewConfirmationDialogBuilder SetOnApprove(Action onApprove) { m_onApprove = onApprove; return this; }
	public NewConfirmationDialogBuilder SetOnDismiss(Action onDismiss) { m_onDismiss = onDismiss; return this; }

	/// <summary>
	/// The title defaults to empty. Without SetMessageTopText the message text is set to null.
	/// </summary>
	public ConfirmationDialog Show(Transform parent, string title = "")
	{
		var dialog = new GameObject("ConfirmationDialog").AddComponent<ConfirmationDialog>();
		dialog.transform.SetParent(parent);
		dialog.titleText.text = title;
		dialog.messageText.text = m_topText;
		dialog.approveText.text = m_approveText;
		dialog.onApprove = m_onApprove;
		dialog.onDismiss = m_onDismiss;
		return dialog;
	}

	public static ConfirmationDialog ShowError(string title, string message, string buttonText)
	{
		// A null parent leaves the new dialog at the root of the hierarchy.
		return new NewConfirmationDialogBuilder(buttonText).SetMessageTopText(message).Show(null, title);
	}
}

/// <summary>
/// A shown dialog: approving or dismissing runs its callback, closes it, then runs onWindowClose.
/// </summary>
public class ConfirmationDialog : MonoBehaviour
{
	public Text titleText;
	public Text messageText;
	public Text approveText;
	public Action onApprove;
	public Action onDismiss;
	Action m_onWindowClose;

	public ConfirmationDialog SetOnWindowClose(Action onWindowClose)
	{
		m_onWindowClose = onWindowClose;
		return this;
	}

	public void Approve() { Close(onApprove); }
	public void Dismiss() { Close(onDismiss); }

	void Close(Action callback)
	{
		// Null callbacks are skipped, so a dialog built without SetOnApprove or SetOnDismiss still
		// closes normally.
		callback?.Invoke();
		Destroy(gameObject);
		m_onWindowClose?.Invoke();
	}
}
