/*
 * Finds the CursorChanger object at Start, then switches to the configured cursor whenever the
 * mouse enters this object's collider.
 */
using UnityEngine;

public class CursorTrigger : MonoBehaviour
{
    public CursorChanger.CursorType SetToThisCursor;

    private CursorChanger _cursorChanger;

    public void Start()
    {
        _cursorChanger = GameObject.Find("CursorChanger").GetComponent<CursorChanger>();
    }

    void OnMouseEnter()
    {
        _cursorChanger.ChangeTo(SetToThisCursor);
    }
}
