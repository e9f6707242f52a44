/*
 * Each frame, moves this object to the mouse's screen position in pixels.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveToMousePosition : MonoBehaviour
{
    void Update()
    {
        transform.position = Input.mousePosition;
    }
}
