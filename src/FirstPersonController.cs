/*
 * Moves the local player with W/A/S/D where it faces. The mouse turns the player and tilts the
 * camera root, its first child; Recoil owns the camera's own rotation.
 */
using UnityEngine;

public class FirstPersonController : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float lookSpeed = 2f;
    float pitch;

    void Update()
    {
        Vector3 move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
        transform.position += move * moveSpeed * Time.deltaTime;
        transform.Rotate(0, Input.GetAxis("Mouse X") * lookSpeed, 0);
        pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * lookSpeed, -90, 90);
        transform.GetChild(0).localEulerAngles = new Vector3(pitch, 0, 0);
    }
}
