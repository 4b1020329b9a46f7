/*
 * Share result popup whose close handler runs once, with true, when the popup is closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareResult : Menu
{
    public Text result;

    public ShareResult.OnClosed OnCloseHandler;

    public override void OnCloseButtonOrOverlayClicked()
    {
        if (OnCloseHandler != null)
        {
            OnCloseHandler(true);
            // Cleared after the call so a later close does not run it again.
            OnCloseHandler = null;
        }
        base.OnCloseButtonOrOverlayClicked();
    }

    public delegate void OnClosed(bool b);

}
