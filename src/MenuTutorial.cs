/*
 * Tutorial step that shows a message at a given height and raises chosen UI elements above the
 * overlay. Each element gets a Canvas that overrides sorting into this menu's sorting layer, and
 * the element's earlier sorting is recorded so that closing the menu puts it back. Initialize must
 * run before the menu opens, because opening reads the elements it stored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class MenuTutorial : Menu
{
    #region Editor Variables
    [SerializeField] private Text m_message = null;
    [SerializeField] private Image m_pointer = null;

    [Header("Needed to force refresh the layout")]
    [SerializeField] private ContentSizeFitter m_messageContentSizeFitter = null;
    [SerializeField] private HorizontalLayoutGroup m_messageLayoutComponent = null;
    #endregion

    #region Private Variables
    /// <summary>
    /// Elements still to raise. This is consumed and emptied by HighlightObjs.
    /// </summary>
    private IEnumerable<RectTransform> m_toShow = Enumerable.Empty<RectTransform>();
    /// <summary>
    /// Saved sorting state for each raised element. It is filled on open and cleared on close.
    /// </summary>
    private List<ObjData> m_objData = new List<ObjData>();

    private bool m_bigHudCat = false;

    private Canvas m_canvas = null;
    #endregion

    #region Structs
    /// <summary>
    /// The original sorting values of one raised element, plus the Canvas added to it when it had
    /// none.
    /// </summary>
    private struct ObjData
    {
        public RectTransform obj;
        public Canvas tempCanvas;
        public bool originalOverrideSorting;
        public int originalSortingLayerID;
        public int originalSortingOrder;
    }
    #endregion

    #region Public Functions
    public void Initialize(string message, float ypos, bool bigHudCat, params RectTransform[] objs)
    {
        m_message.text = message;

        m_message.transform.parent.localPosition = new Vector2(0, ypos);

        m_bigHudCat = bigHudCat;

        // Where is lazy, so null elements are filtered when HighlightObjs enumerates the array,
        // not here.
        m_toShow = objs.Where(o => o != null);
    }
    #endregion

    #region Accessors
    public override bool HudCatInFrontOfOverlay { get { return m_bigHudCat; } }
    #endregion

    #region Menu Impl
    protected override void Awake()
    {
        base.Awake();

        m_canvas = GetComponent<Canvas>();
    }

    protected override void OnDisable()
    {
        // Resets the message, its position and the HUD-cat flag when the menu is disabled, so a
        // later tutorial step starts blank.
        m_message.text = string.Empty;

        m_message.transform.parent.localPosition = Vector2.zero;

        m_bigHudCat = false;
    }

    protected override void OpenWindowInternal()
    {
        base.OpenWindowInternal();

        // Turning the fitter on, rebuilding the layout at once and then turning it off sizes the
        // message box to the new text one time.
        m_messageContentSizeFitter.enabled = true;

        m_messageLayoutComponent.SetLayoutHorizontal();
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)m_messageLayoutComponent.transform);

        m_messageContentSizeFitter.enabled = false;

        // Moves the manager's overlay into this canvas's sorting layer, so the raised elements at
        // order 2 in that layer can draw over it.
        MonoBehaviourSingleton<MenuManager>.Instance.OverrideOverlaySortingLayer(m_canvas.sortingLayerID, transform.localPosition.z);

        HighlightObjs();
    }

    protected override void CloseWindowInternal()
    {
        base.CloseWindowInternal();

        RestoreObjs();
    }
    #endregion

    #region Private Functions
    private void HighlightObjs()
    {
        foreach (RectTransform obj in m_toShow)
        {
            ObjData objData = new ObjData
            {
                obj = obj
            };

            Canvas objCanvas = objData.obj.GetComponent<Canvas>();
            // An element without a Canvas gets a temporary one. It is stored so RestoreObjs can
            // destroy it, and its default values are the ones saved.
            if (!objCanvas)
            {
                objData.tempCanvas = objCanvas = objData.obj.gameObject.AddComponent<Canvas>();
            }

            objData.originalOverrideSorting = objCanvas.overrideSorting;
            objData.originalSortingLayerID = objCanvas.sortingLayerID;
            objData.originalSortingOrder = objCanvas.sortingOrder;

            objCanvas.overrideSorting = true;
            objCanvas.sortingLayerID = m_canvas.sortingLayerID;
            objCanvas.sortingOrder = 2;

            m_objData.Add(objData);
        }

        //No need for this enumerable anymore
        m_toShow = Enumerable.Empty<RectTransform>();
    }

    private void RestoreObjs()
    {
        foreach (ObjData objData in m_objData)
        {
            // Elements destroyed in the meantime compare equal to null in Unity and are skipped.
            if (objData.obj != null)
            {
                Canvas objCanvas = objData.obj.GetComponent<Canvas>();
                objCanvas.overrideSorting = objData.originalOverrideSorting;
                objCanvas.sortingLayerID = objData.originalSortingLayerID;
                objCanvas.sortingOrder = objData.originalSortingOrder;

                Destroy(objData.tempCanvas);
            }
        }

        m_objData.Clear();
    }
    #endregion
}
