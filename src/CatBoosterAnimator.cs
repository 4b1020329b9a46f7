/*
 * Plays the cat's booster animations as coroutines that the caller runs: a swap, a flying super
 * kitty, a duster sweep, a scoop sweep and a multi-stage paw strike. Each one hides or shows the
 * board cat (m_playerCat) and a separate animated cat (m_cat), places m_cat on child transforms of
 * an anchor object, and times its waits from animation clip event times or clip lengths. DoSwap
 * saves m_cat's scale in baseLocalScale and DoPostSwap restores it, so DoPostSwap has to run after
 * DoSwap. ListExtension provides the in-place shuffle that randomizes the order of the paw marks.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using OBTETEC;
using System.Linq;
using Zenject;

public static class ListExtension
{
    private static System.Random rng = new System.Random();
    /// <summary>
    /// Fisher–Yates pass done in place: n walks down from Count-1 to 1 and swaps slot n with a
    /// random slot in 0..n. Lists with 0 or 1 items come back unchanged, and the same list is
    /// returned so calls can be chained.
    /// </summary>
    public static IList<T> Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // Next(n + 1) yields 0..n inclusive, so an item may stay where it is; with 3 items,
            // the first step swaps slot 2 with slot 0, 1 or 2.
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        return list;
    }
}

public class CatBoosterAnimator : MonoBehaviour
{
    const float pawFinalWait = 0.25f;
    /// <summary>
    /// Gap between consecutive paw marks; it is also subtracted once per mark from the final paw4
    /// wait.
    /// </summary>
    const float pawTimeBetweenMarks = 0.05f;

    [Inject] private CatAnimController i_cat;
    [Inject] private FXManager m_fxManager;
    [Inject] private SFXManager m_sfxManager;

    [SerializeField] private Transform m_dusterAnchors;
    [SerializeField] private Transform m_laserAnchors;
    [SerializeField] private Transform m_pawAnchors;
    [SerializeField] private Transform m_scoopAnchors;
    [SerializeField] private Transform m_swapAnchors;
    [SerializeField] private Animator m_animator;
    [SerializeField] private Transform m_playerCat;
    [SerializeField] private Customization m_custom;
    [SerializeField] private Transform m_cat;

    [SerializeField] private GameObject m_dusterTrail;
    [SerializeField] private GameObject m_scoopTrail;
    [SerializeField] private GameObject m_laserTrail;

    [SerializeField] private GameObject m_CatShadow;

    /// <summary>
    /// Time the cat stays hidden between paw stages, which makes it blink from one anchor to the
    /// next.
    /// </summary>
    float vanishDuration = 0.05f;

    /// <summary>
    /// Scale of m_cat saved by DoSwap and restored by DoPostSwap.
    /// </summary>
    private Vector3 baseLocalScale;

    public IEnumerator DoSwap(IEnumerable<Block> toDestroy)
    {
        // The first two event times of the swap clip drive both waits below, so the clip needs at
        // least two events.
        var _clip = m_animator.runtimeAnimatorController.animationClips.Where(x => x.name == "swap").FirstOrDefault();

        m_playerCat.gameObject.SetActive(false);
        m_cat.gameObject.SetActive(true);
        m_custom.SetSkin(GameData.GetSkin(),false, GameData.GetSkinType());

        baseLocalScale = m_cat.localScale;
        m_cat.localScale = Vector3.one * 5f;
        m_cat.rotation = Quaternion.identity;
        m_cat.position = m_playerCat.transform.position;

        m_animator.Play("swap");
        yield return new WaitForSeconds(_clip.events[0].time);
        m_CatShadow.SetActive(false);
        // The cat grows linearly from scale 5 to 13 across the gap between the two events; events
        // at 0.4 s and 1.0 s give a 0.6 s grow.
        var midDuration = _clip.events[1].time - _clip.events[0].time;
        m_cat.DOScale(Vector3.one * 13, midDuration).SetEase(Ease.Linear);

        yield return new WaitForSeconds(midDuration);

        // m_cat stays visible and enlarged after this point; DoPostSwap puts it back.
        MonoBehaviourSingleton<FXDatabase>.Instance.CamShake();
        m_sfxManager.Play(SFX.dynamite);
        m_fxManager.Play(FX.superKittyShockwave, Vector3.zero);

    }

	/// <summary>
	/// Lifts the cat to local y 8, waits as long as the second swap event's time, then restores
	/// position, shadow, scale and the default skin. It then shows the board cat with its return
	/// animation and invokes the optional callback last.
	/// </summary>
	public IEnumerator DoPostSwap(Action callback = null)
	{
		m_sfxManager.Play(SFX.purringLoop);

		var _clip = m_animator.runtimeAnimatorController.animationClips.Where(x => x.name == "swap").FirstOrDefault();
        var baseLocalPosition = m_cat.transform.localPosition;
		// Only y changes; x and z are kept so the cat can be put back exactly.
		m_cat.transform.localPosition = new Vector3(baseLocalPosition.x, 8f, baseLocalPosition.z);
		yield return new WaitForSeconds(_clip.events[1].time);

		m_cat.transform.localPosition = baseLocalPosition;

		m_CatShadow.SetActive(true);
		m_cat.localScale = baseLocalScale;
		m_custom.SetSkin(-1, false, SkinType.Normal);

		m_playerCat.gameObject.SetActive(true);

		i_cat.Play("BackToBoard");
		i_cat.ResetLastActivityTime();
		m_cat.gameObject.SetActive(false);

		if (callback != null)
		{
			callback();
		}
	}

    /// <summary>
    /// Reads the block's position for the effect before Destruction runs, then destroys it
    /// synchronously; the single yield only makes this a one-frame coroutine.
    /// </summary>
    public IEnumerator DoSwapDestroy(Block b, System.Action Destruction)
    {
        m_fxManager.Play(FX.superKittyDestroy, b.transform.position);
        m_sfxManager.Play(SFX.dynamite);
        Destruction();
        yield return null;
    }

    /// <summary>
    /// Flies m_cat in an arc from swap anchor child 0 to the target over one second, with the scale
    /// swelling and then shrinking again.
    /// </summary>
    public IEnumerator DoSuperKitty(Vector2 target)
    {
        float duration = 1;

        m_cat.gameObject.SetActive(true);
        m_animator.Play("swap");
        m_cat.rotation = m_swapAnchors.GetChild(0).rotation;
        m_cat.position = m_swapAnchors.GetChild(0).position;

        // Child 2 becomes the destination and keeps its z; the end effect also plays there.
        m_swapAnchors.GetChild(2).position = new Vector3(target.x, target.y, m_swapAnchors.GetChild(2).position.z);

        Vector2 toDest = m_swapAnchors.GetChild(2).position - m_swapAnchors.GetChild(0).position;
        // forward × (x, y, 0) = (-y, x, 0): toDest turned 90° in the XY plane with the same
        // length, used as the sideways bulge of the arc.
        var cross = Vector3.Cross(Vector3.forward, toDest);

        m_cat.localScale = Vector3.zero;
        // Goes from 0 to 9 in half the duration and back (two yoyo loops), so the cat is largest
        // mid-flight.
        m_cat.DOScale(9, duration * 0.5f).SetLoops(2, LoopType.Yoyo);

        float elapsedTime = 0;
        Vector3 startPos = m_cat.transform.position;
        Vector3 oldPos = startPos;
        while (elapsedTime < duration)
        {
            float ratio = elapsedTime / duration;
            float movY = 1 * Mathf.Sin(ratio * Mathf.PI);
            // At ratio 0.5, movY is 1: the cat sits at the midpoint of the path, shifted by one
            // full cross and 2 units toward -z. At ratio 0 the offsets are zero.
            m_cat.position = startPos + ratio * (Vector3) toDest + movY * cross - movY * Vector3.forward * 2;
            m_cat.LookAt(m_cat.transform.position + (m_cat.transform.position - oldPos) * 2);
            // LookAt aims forward along last frame's motion; negating it points the model's back
            // along the path instead.
            m_cat.forward = m_cat.forward * -1;
            yield return null;
            // Time advances after the yield, so the first frame draws ratio 0 and the loop stops
            // before reaching ratio 1.
            elapsedTime += Time.deltaTime;
            oldPos = m_cat.transform.position;
        }

        m_fxManager.Play(FX.swapDestroy, m_swapAnchors.GetChild(2).transform.position);
        // Scale is reset to 3 whatever it was before.
        m_cat.localScale = Vector3.one * 3;
        m_cat.gameObject.SetActive(false);
    }

    public IEnumerator DoDuster(float duration, float startY)
    {
        m_cat.gameObject.SetActive(true);
        m_dusterTrail.SetActive(true);
        m_animator.Play("duster");
        // Only the rig's y changes: startY plus child 2's local y. With startY 3 and a local y of
        // 0.5 the rig sits at 3.5, and children 0 and 1 move with it.
        m_dusterAnchors.position = new Vector3(m_dusterAnchors.position.x, startY+ m_dusterAnchors.GetChild(2).localPosition.y, m_dusterAnchors.position.z);
        m_cat.rotation = m_dusterAnchors.GetChild(0).rotation;
        m_cat.position = m_dusterAnchors.GetChild(0).position;
        // Linear sweep from child 0 to child 1; the trail stays on until the tween completes.
        var tween = m_cat.DOMove(m_dusterAnchors.GetChild(1).position, duration).SetEase(Ease.Linear);

        yield return tween.WaitForCompletion();

        m_dusterTrail.SetActive(false);
        m_cat.gameObject.SetActive(false);
    }

    public IEnumerator DoScoop(float duration, float startX)
    {
        m_cat.gameObject.SetActive(true);
        m_scoopTrail.SetActive(true);
        m_animator.Play("scoop");
        // Horizontal counterpart of DoDuster: the rig's x is set to startX and the cat sweeps from
        // child 0 to child 1.
        m_scoopAnchors.position = new Vector3(startX, m_scoopAnchors.position.y, m_scoopAnchors.position.z);
        m_cat.rotation = m_scoopAnchors.GetChild(0).rotation;
        m_cat.position = m_scoopAnchors.GetChild(0).position;
        var tween = m_cat.DOMove(m_scoopAnchors.GetChild(1).position, duration).SetEase(Ease.Linear);

        yield return tween.WaitForCompletion();

        m_scoopTrail.SetActive(false);
        m_cat.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays one paw stage per child of m_pawAnchors, marks every block in random order, erases all
    /// keys of _FinalActions at once, then hands control back to the board cat.
    /// </summary>
    public IEnumerator DoPaw(Dictionary<Block, EFinalAction> _FinalActions, bool _IsCharm = false)
    {
        m_CatShadow.SetActive(false);
        m_playerCat.gameObject.SetActive(false);
        // Indexed by stage, so there are sounds for at most four anchors.
        SFX[] sounds = { SFX.catLeanback1, SFX.catLeanback2, SFX.catLeanback3, SFX.lookAtMoves1 };

        m_cat.gameObject.SetActive(true);
        m_custom.SetSkin(GameData.GetSkin(),false, GameData.GetSkinType());

        // Only x is read, so the cat's scale is treated as uniform; each stage multiplies it by
        // that anchor's local scale.
        float catScale = m_cat.localScale.x;

        for (int i = 0; i < m_pawAnchors.childCount; i++)
        {
            m_animator.Play("paw" + (i + 1));
            m_cat.position = m_pawAnchors.GetChild(i).position;
            m_cat.rotation = m_pawAnchors.GetChild(i).rotation;
            m_cat.localScale = catScale * m_pawAnchors.GetChild(i).localScale;
            // Clip paw1, paw2 and so on, matched by stage index; GetAnimationLength returns -1
            // when the clip is missing.
            var duration = GetAnimationLength(m_animator, "paw" + (i + 1));
            m_cat.DOMove(m_pawAnchors.GetChild(i).GetChild(0).transform.position, duration);

            // Stages other than the last wait until 0.2 s before the clip ends; the last stage
            // goes straight on to the marks.
            if (i != m_pawAnchors.childCount - 1)
                yield return new WaitForSeconds(duration - 0.2f); //wait for completion

            m_sfxManager.Play(sounds[i]);

            if (i != m_pawAnchors.childCount - 1)
            {
                // Points the move effect from this anchor toward the next one; after the remaining
                // 0.2 s, the cat vanishes for vanishDuration before the next stage places it at
                // the next anchor.
                m_fxManager.Play(FX.pawMove, m_cat.transform.position).transform.up = m_pawAnchors.GetChild(i + 1).position - m_pawAnchors.GetChild(i).position;
                m_fxManager.Play(FX.pawTeleport, m_cat.transform.position);
                yield return new WaitForSeconds(0.2f);
                m_cat.gameObject.SetActive(false);
                yield return new WaitForSeconds(vanishDuration);
                m_cat.gameObject.SetActive(true);
            }
        }

        // The keys are copied so the shuffle never touches the dictionary.
        var shuffled = new List<Block>(_FinalActions.Keys);
        shuffled.Shuffle();

        foreach (var b in shuffled)
        {
            m_sfxManager.Play(SFX.tapToDestroy);
            m_fxManager.Play(FX.pawPredestroy, b.transform.position);
            yield return new WaitForSeconds(pawTimeBetweenMarks);
        }

        float endDuration = GetAnimationLength(m_animator, "paw4");
        // Waits out the rest of paw4 after the marks, but at least 0.5 s. With paw4 at 1.2 s and
        // 10 blocks the wait is 0.7 s; with 20 blocks 1.2 - 1.0 = 0.2, so 0.5 s is used.
        yield return new WaitForSeconds(Mathf.Max(0.5f, endDuration - pawTimeBetweenMarks * shuffled.Count));

        MonoBehaviourSingleton<FXDatabase>.Instance.CamShake();
        TriggerChainLink.EraseInstant(_FinalActions);

        // Charm runs use the slash effect per block instead of the paw one.
        foreach (var b in _FinalActions.Keys)
        {
            if(_IsCharm)
            {
                m_fxManager.Play(FX.charm_mini_slash, b.transform.position);
            }
            else
            {
                m_fxManager.Play(FX.pawDestroy, b.transform.position);
            }
        }

        m_sfxManager.Play(SFX.dynamite);
        m_fxManager.Play(FX.pawTeleport, m_cat.transform.position);
        m_fxManager.Play(FX.pawMove, m_cat.transform.position).transform.up = m_playerCat.transform.position - m_cat.transform.position;
        // Undoes the per-stage anchor scaling.
        m_cat.localScale = Vector3.one * catScale;
        m_cat.gameObject.SetActive(false);

        m_CatShadow.SetActive(true);
        // The board cat reappears 0.3 s after the shadow comes back.
        yield return new WaitForSeconds(0.3f);
        m_playerCat.gameObject.SetActive(true);
        i_cat.PlayAnim("BoardIdle");
        i_cat.ResetLastActivityTime();
    }

    /// <summary>
    /// Linear search by clip name through the controller's clips; returns the first match's length
    /// in seconds, or -1 when no clip matches.
    /// </summary>
    static float GetAnimationLength(Animator animator, string name)
    {
        var _rtanim = animator.runtimeAnimatorController;
        for (int i = 0; i < _rtanim.animationClips.Length; i++)
            if (_rtanim.animationClips[i].name == name)
                return _rtanim.animationClips[i].length;

        return -1;
    }
}
