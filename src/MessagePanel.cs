/*
 * Rebuilds the message list each time the panel is enabled. Existing entries are destroyed, one
 * prefab instance is created per message in the game loop's list, the content height is set to the
 * number of entries times prefabHeight, and the scroll view jumps to the bottom.
 */
using GARDEREL.Tech.ScreenControl;
using GARDEREL.Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : ScreenElement
{

    public GameObject messagePrefab;
    public RectTransform contentTarget;
    public ScrollRect scrollRect;

    public List<GameObject> messageObjects = new List<GameObject>();
    public float prefabHeight=257;

    private void OnEnable()
    {
        ShowMessages();
    }

    public void ShowMessages()
    {
        ClearMessages();

        for (int i = 0; i < GameLoop.Instance.MessageList.messages.Count; ++i)
        {
            GameObject msg = Instantiate(messagePrefab, contentTarget);
            msg.GetComponent<MessageObject>().SetData(GameLoop.Instance.MessageList.messages[i]);
            messageObjects.Add(msg);

            
        }
        // Assumes every entry is prefabHeight tall; e.g. 4 messages at 257 give a height of 1028.
        float finalContentSize = (prefabHeight * messageObjects.Count);
        contentTarget.sizeDelta =new Vector2(contentTarget.sizeDelta.x, finalContentSize); // scale the content
        // A vertical normalized position of 0 is the bottom of the scroll content.
        if (scrollRect != null)
            scrollRect.verticalNormalizedPosition = 0f;
       
       

    }

    public void ClearMessages()
    {
        // Unity defers Destroy to the end of the frame, so the old entries remain in the hierarchy
        // briefly alongside the new ones.
        for (int p = messageObjects.Count - 1; p >= 0; --p)
        {
            Destroy(messageObjects[p]);
        }
        messageObjects.Clear();
    }
}
