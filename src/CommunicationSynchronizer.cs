using System;
using GameLogic;
using Network;
using UnityEngine;

/// <summary>
/// Polls the world server for the viewer's new feed items and messages when it starts and every
/// few seconds.
/// </summary>
public class CommunicationSynchronizer : SceneSingleton<CommunicationSynchronizer>
{
	public event Action<WorldState> FinishedLoadingCommunication;

	[SerializeField]
	float m_pollInterval = 5f;
	float m_nextPollTime;
	CommunicationCache m_logic = new CommunicationCache();

	public CommunicationCache GetLogic()
	{
		return m_logic;
	}

	void Update()
	{
		if (Time.time >= m_nextPollTime)
			PollForCommunications();
	}

	public void PollForCommunications()
	{
		m_nextPollTime = Time.time + m_pollInterval;
		m_logic.Poll(() => FinishedLoadingCommunication?.Invoke(WorldState.main));
	}
}

/// <summary>
/// Remembers the last feed and message timestamps polled, so each poll brings only what is newer.
/// </summary>
public class CommunicationCache
{
	int m_lastFeedTimestamp = -1;
	int m_lastMessageTimestamp = -1;

	public void DeleteCache()
	{
		m_lastFeedTimestamp = m_lastMessageTimestamp = -1;
	}

	public void Poll(Action onDone)
	{
		WorldClientContainer.instance.client.GetCommunications(m_lastFeedTimestamp, m_lastMessageTimestamp, (feedItems, messages) =>
		{
			foreach (var feedItem in feedItems)
			{
				WorldState.main.AddOrUpdateFeedItem(feedItem);
				m_lastFeedTimestamp = Math.Max(m_lastFeedTimestamp, feedItem.creationTime);
			}
			foreach (var message in messages)
			{
				WorldState.main.AddOrUpdateMessage(message);
				m_lastMessageTimestamp = Math.Max(m_lastMessageTimestamp, message.timestamp);
			}
			onDone();
		});
	}
}
