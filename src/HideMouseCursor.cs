/*
 * Hides the system mouse cursor once, when the object starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideMouseCursor : MonoBehaviour
{

    void Start()
    {
        Cursor.visible = false;
    }
}
