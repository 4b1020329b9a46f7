/*
 * Draws one sprite from a list onto a UI Image every frame, including in edit mode, chosen by a
 * float index.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AnimSprite : MonoBehaviour
{
    [SerializeField] float m_spriteIndex;
    [SerializeField] Sprite[] m_sprites;
    [SerializeField] Image m_renderer;

    void Update()
    {
        // The cast truncates toward zero, so 2.7 shows sprite 2; an out-of-range index leaves the
        // current sprite in place.
        int index = (int)m_spriteIndex;
        if (index >= 0 && index < m_sprites.Length)
            m_renderer.sprite = m_sprites[index];
    }

    public void SetIndex(int i)
    {
        if (i >= 0 && i < m_sprites.Length)
            m_spriteIndex = i;
    }

    public void SetSprites(params Sprite[] sprites)
    {
        m_sprites = sprites;
    }
}
