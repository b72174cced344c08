/*
 * A toggle-like button: clicking raises the static Pressed event with itself and its id and plays
 * a sound, while SetSelected and presses tint the background with selectedColor or white.
 */
using UnityEngine;

public class ShopFusionSpecialButton : MonoBehaviour
{
    public int id;
    public UISprite bgr;
    public Color selectedColor;

    private bool isSelected;

    public static event System.Action<ShopFusionSpecialButton, int> Pressed;

    public void SetSelected(bool selected)
    {
        bgr.color = selected ? selectedColor : Color.white;
        isSelected = selected;
    }

    private void Start()
    {
    }

    private void OnClick()
    {
        if (Pressed != null)
            Pressed(this, id);

        AzureSoundManager2D.PlaySFX("SFX_ITEM_BUTTON");
    }

    /// <summary>
    /// While the button is held it is always tinted; on release the tint follows isSelected, so an
    /// unselected button is highlighted only while pressed.
    /// </summary>
    private void OnPress(bool pressed)
    {
        if (pressed)
            bgr.color = selectedColor;
        else
            bgr.color = isSelected ? selectedColor : Color.white;
    }
}
