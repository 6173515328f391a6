/*
 * Single popup with a title and message label, reachable through the static instance that Awake
 * sets before running base setup; SetText fills both labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimplePopUp : HidablePanel
{
    public static SimplePopUp instance;
    public Text txt_title;
    public Text txt_message;

    protected override void Awake()
    {
        instance = this;
        base.Awake();
    }

    #region Set Element
    public void SetText(string title, string msg)
    {
        txt_title.text = title;
        txt_message.text = msg;
    }
    #endregion
}
