/*
 * Copies UserPlayer's current role name into this Text component in Awake and after every frame,
 * writing only when the text differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleNameText : MonoBehaviour
{
    private Text textField;

    void Awake()
    {
        textField= this.gameObject.GetComponent<Text>();
        UpdateText();
    }

    void LateUpdate()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        if(textField.text != UserPlayer.Instance.RoleName)
        {
            textField.text = UserPlayer.Instance.RoleName;
        }

    }
}
