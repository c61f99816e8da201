using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GARDEREL.Utility.Singletons;

/// <summary>
/// Collects news messages and flags the notifier when a message is newer than the highest id seen
/// before. The highest id is kept in PlayerPrefs under "messageId" and recomputed after every
/// addition, so a message counts as new only until the next AddMessage.
/// </summary>
public class MessageList : MonoBehaviour
{
    public List<NewsData> messages = new List<NewsData>();

    public MessageNotification notifier;

    public void AddMessage(NewsData data)
    {
        this.messages.Add(data);

        // Missing key reads as 0, so on first run any message with a positive id lights the
        // notifier.
        int id = PlayerPrefs.GetInt("messageId");
        if(data.MessageId > id)
        {
            Debug.Log("SetState: true");
            notifier.SetState(true);
        }

        SetId();
    }

    /// <summary>
    /// Stores the largest id in the list; because the scan starts from the stored id, older
    /// messages read again after a restart never lower the stored value.
    /// </summary>
    private void SetId()
    {
        int messageId = PlayerPrefs.GetInt("messageId");
        for (int i = 0; i < messages.Count; i++)
        {
            if (messages[i].MessageId > messageId)
            {
                messageId = messages[i].MessageId;
            }
        }

        PlayerPrefs.SetInt("messageId", messageId);
    }
}
