/*
 * Shows the attached Image only while the player has infinite lives. A coroutine started on enable
 * polls once per second, and on disable it is stopped and the image hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DisplayInfiniteLives : MonoBehaviour
{
    #region Private Variables

    private Image m_Image;
    private YieldInstruction m_WaitASec;
    private Coroutine m_Coroutine;
    private bool m_started;

    #endregion

    #region Unity Methods

    private void Start()
    {
        m_started = true;
    }

    private void OnEnable()
    {
        m_Image = GetComponent<Image>();
        m_WaitASec = new WaitForSeconds(1);
        m_Coroutine = StartCoroutine(CheckCoroutine());
    }

    private void OnDisable()
    {
        StopCoroutine(m_Coroutine);
        m_Image.enabled = false;
    }

    private IEnumerator CheckCoroutine()
    {
        // OnEnable runs before Start, so this loop holds the first poll until Start has set the
        // flag.
        while (!m_started)
        {
            yield return null;
        }

        while (true)
        {
            m_Image.enabled = InitScript.Instance.HasInfiniteLives();
            yield return m_WaitASec;
        }
    }

    #endregion
}
