/*
 * Shows one feed entry as a table cell: the time, icon, text, an optional secondary icon, an
 * optional action button and unread or read styling. SetData fills every widget from a FeedItem.
 * It asks FeedItemActionResolver for the button action and the tap-to-navigate action, and keeps
 * both for the click handlers. A coroutine that runs one frame after the text is set or the cell
 * is enabled flattens long text onto one line.
 */
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using System.Linq;
using System;
using System.Text.RegularExpressions;
using Prinovio;
using Network;
using UnityEngine;
using UnityEngine.UI;

public class FeedListRow : TableViewCell
{
	[Header("References")]
	[SerializeField,NotNull] GameObject m_newBg;
	[SerializeField,NotNull] Image m_newBgImage;
	[SerializeField,NotNull] Image m_newBgSideImage;

	[SerializeField,NotNull] GameObject m_oldBg;
	[SerializeField,NotNull] Image m_oldBgImage;
	[SerializeField,NotNull] Image m_oldBgSideImage;

    [SerializeField, NotNull] Image m_icon;
	[SerializeField,NotNull] Image m_iconBg;

    [SerializeField,NotNull] Text m_contentTxt;

	[SerializeField,NotNull] Text m_timeTxtNew;
	[SerializeField,NotNull] Text m_timeTxtOld;

	[SerializeField,NotNull] Image m_worldIconNew;
	[SerializeField,NotNull] Image m_worldIconOld;

    [SerializeField,NotNull] GameObject m_buttonHolder;
    [SerializeField,NotNull] Image m_buttonImg;

    [SerializeField,NotNull] Image m_secondaryIconHolder;
    [SerializeField,NotNull] Image m_secondaryIcon;

    /// <summary>
    /// Set from the item in SetData, so the row can be matched to its feed item.
    /// </summary>
    public int feedID;
    /// <summary>
    /// Holds the first resolved action; it is assigned only when the button holder is shown.
    /// </summary>
    IClientAction m_buttonAction;
    /// <summary>
    /// This is null when the item has no destination, and OnNavigationClicked then does nothing.
    /// </summary>
    IClientAction m_navigationAction;

    public void SetData(GameLogic.FeedItem data)
    {
		// The server timestamp is converted to a local DateTime once and used for both time
		// labels.
		var time = WorldClientContainer.instance.ConvertWorldTimestampToDate(data.creationTime);
        feedID = data.feedItemID;
		m_timeTxtOld.text = GetDateString(time);
		m_timeTxtNew.text = m_timeTxtOld.text;
        m_icon.sprite = UIResourcesHelper.GetFeedItemIcon(data);


        m_contentTxt.text = GameLogic.FeedTextSource.GetFeedItemText(data);
        // Coroutines cannot start on an inactive object. An inactive cell instead runs the reflow
        // from OnEnable when it is shown.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateTextCoro());
        }

        m_iconBg.color = UIResourcesHelper.GetFeedItemIconBackgroundColor(data);

        var secondaryIcon = UIResourcesHelper.GetFeedSecondaryItemIcon(data);
        if (secondaryIcon != null)
        {
            m_secondaryIconHolder.gameObject.SetActive(true);
            m_secondaryIcon.sprite = secondaryIcon;
        }
        else
        {
            m_secondaryIconHolder.gameObject.SetActive(false);
        }

        var actions = FeedItemActionResolver.ResolveFeedItemActions(WorldState.main, data);
        if (actions.Count > 0)
        {
            // Only the first of possibly several actions gets the single button.
            m_buttonAction = actions.First();          
            m_buttonHolder.SetActive(true);
            m_buttonImg.sprite = UIResourcesHelper.GetClientActionIcon(m_buttonAction);
        }
        else
        {
            m_buttonHolder.SetActive(false);
        }

        m_navigationAction = FeedItemActionResolver.ResolveFeedNavigationAction(data);

		// An item created exactly at lastReadFeedTime still counts as unread because the
		// comparison is >=.
		var isUnRead = data.creationTime >= WorldState.main.profile.player.lastReadFeedTime;
		m_newBg.SetActive(isUnRead);
		m_oldBg.SetActive(!isUnRead);
		// Both the unread and read backgrounds are colored every time, so toggling between them
		// later needs no recoloring.
		m_newBgImage.color = UIResourcesHelper.GetFeedItemBackgroundColor(data, true);
		m_oldBgImage.color = UIResourcesHelper.GetFeedItemBackgroundColor(data, false);
		m_newBgSideImage.color = UIResourcesHelper.GetFeedItemBackgroundColor(data, true, true);
		m_oldBgSideImage.color = UIResourcesHelper.GetFeedItemBackgroundColor(data, false, true);

		m_timeTxtNew.color = UIResourcesHelper.GetFeedItemTimeTextColor(data, true);
		m_timeTxtOld.color = UIResourcesHelper.GetFeedItemTimeTextColor(data, false);

		m_worldIconNew.color = UIResourcesHelper.GetFeedItemWorldIconColor(data, true);
		m_worldIconOld.color = UIResourcesHelper.GetFeedItemWorldIconColor(data, false);
    }

    void OnEnable()
    {
        StartCoroutine(UpdateTextCoro());
    }

    IEnumerator UpdateTextCoro()
    {
        // This waits one frame so the Text component has laid out the new string and lineCount is
        // current.
        yield return null;
        if (m_contentTxt.cachedTextGenerator.lineCount > 2)
        {
            // For text longer than two lines, each CRLF, lone CR or LF becomes a space, so the
            // text wraps naturally instead of keeping forced breaks.
            m_contentTxt.text = Regex.Replace(m_contentTxt.text, @"\r\n?|\n", " ");
        }
    }

    public void OnButtonClicked()
    {
        SceneSingleton<ClientActionExecutor>.main.ExecuteAction(m_buttonAction);
    }

    public void OnNavigationClicked()
    {
        if(m_navigationAction != null)
            SceneSingleton<ClientActionExecutor>.main.ExecuteAction(m_navigationAction);
    }


    /// <summary>
    /// Formats the time by age. Anything after midnight today gives "HH:mm" such as 14:05. Anything
    /// within the previous seven days gives a weekday abbreviation such as "Tue". Older items give
    /// "MM/dd" such as 03/14.
    /// </summary>
    string GetDateString(DateTime time)
	{
		if (time > System.DateTime.Today) {
			return time.ToString ("HH:mm");
		} else if (time > System.DateTime.Today.AddDays (-7))
        {
            return time.ToString("ddd");
        }
        else
        {
            return time.ToString("MM/dd");
        }
	}

    /// <summary>
    /// Returns the Button under the action holder, for example so other code can reach the row's
    /// action button.
    /// </summary>
    public Button GetActionButton()
    {
        return m_buttonHolder.GetComponentInChildren<Button>();
    }
}
