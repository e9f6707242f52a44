/*
 * Draws the mouse cursor as an image, which MoveToMousePosition moves while HideMouseCursor hides
 * the system cursor, and switches it to the sprite of the requested cursor type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorChanger : MonoBehaviour
{
    public enum CursorType
    {
        Arrow,
        Hand
    }

    public Image cursorImage;
    // One sprite for each CursorType, in the enum's order.
    public Sprite[] cursorSprites;

    public void ChangeTo(CursorType type)
    {
        cursorImage.sprite = cursorSprites[(int)type];
    }
}
