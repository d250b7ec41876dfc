/*
 * Two row cells that only write their label: one formats dateTime as weekday, short month and day,
 * and the other shows the count followed by " unread".
 */
using System;
using Prinovio;
using UnityEngine;
using UnityEngine.UI;

public class DateSeparatorRowCell : TableViewCell
{
	[SerializeField] Text m_text;
	public DateTime dateTime;

	public void ReloadData()
	{
		m_text.text = dateTime.ToString("dddd, MMM d");
	}
}

public class UnreadCommunicationSeparatorRow : TableViewCell
{
	[SerializeField] Text m_text;

	public void SetNumUnreadCommunications(int count)
	{
		m_text.text = count + " unread";
	}
}
