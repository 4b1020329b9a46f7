/*
 * Shows the Facebook issue text or the general issue text, whichever the flag picks, and hides the
 * other.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoConnectionPopup : Menu
{
    public Text FacebookIssueText;
    public Text GeneralIssueText;

    public void IsFacebookIssue(bool _FacebookIssue)
    {
        FacebookIssueText.gameObject.SetActive(_FacebookIssue);
        GeneralIssueText.gameObject.SetActive(!_FacebookIssue);
    }
}
