/*
 * Shows a request result message, colored by the sign of the mood.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequestResultsWindow : Menu
{
    public Text text;
    public GameObject sun;
    public void SetUp(string message, int mood = 0)
    {
        text.text = message;
        // Zero gives white text with no sun, positive gives white text with the sun, and negative
        // gives red text.
        if (mood == 0)
        {
            text.color = Color.white;
            sun.SetActive(false);
        }
        else if (mood > 0)
        {
            text.color = Color.white;
            sun.SetActive(true);
        }
        else if (mood < 0)
        {
            text.color = Color.red;
            sun.SetActive(false);
        }
    }

    public void CloseResultWindow()
    {
        // Resets the text scale to 1 before closing.
        text.GetComponent<RectTransform>().localScale = Vector3.one;
        MonoBehaviourSingleton<MenuManager>.Instance.CloseMenu(this);
    }
}
