/*
 * Fills one message entry's title and body, replacing each literal "/n" sequence with a real line
 * break.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageObject : MonoBehaviour
{
    public Text txtTitle;
    public Text txtMessage;

    public void SetData(NewsData data)
    {
        txtTitle.text = data.Title.Replace("/n","\n");
        txtMessage.text = data.Text.Replace("/n", "\n");
    }

}
