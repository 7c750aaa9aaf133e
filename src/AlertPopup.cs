using System;
using UnityEngine;

/// <summary>
/// Message popup: its own GameObject, shown with the message on its UILabel; a tap (OnClick) hides
/// it and runs the close callback. No scene holds one: inst builds it on first use, and the label
/// is added then.
/// </summary>
public class AlertPopup : MonoSingleton<AlertPopup>
{
    public UILabel Label_Message;

    private Action onClose;

    public void OnAlertPopup(string message, Action onClose)
    {
        if (Label_Message == null)
        {
            Label_Message = gameObject.AddComponent<UILabel>();
        }
        Label_Message.text = message;
        this.onClose = onClose;
        gameObject.SetActive(true);
    }

    void OnClick()
    {
        gameObject.SetActive(false);

        Action close = onClose;
        onClose = null;
        if (close != null)
        {
            close();
        }
    }
}
