/*
 * Base shop tile that tracks an IsVisible flag; the setter logs the tile name and calls SetActive
 * only when the value actually changes.
 */
using UnityEngine;

public class ShopTile : MonoBehaviour
{
    private bool isVisible = false;
    public bool IsVisible
    {
        get { return isVisible; }
        set
        {
            if(value != isVisible)
            {
                Debug.Log(this.name + " " + value);
                SetActive(value);
            }
            isVisible = value;
        }
    }

    void SetActive(bool state)
    {

    }

    void Awake()
    {
        SetActive(false);
    }
}
