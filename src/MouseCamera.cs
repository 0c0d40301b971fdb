/*
 * Turns the camera with mouse movement, adding yaw and pitch from the axes each frame and clamping
 * pitch to plus or minus clampAngle.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MouseCamera : MonoBehaviour
{

    public float mouseSensitivity = 100f;
    public float clampAngle = 80f;

    private float rotY;
    private float rotX;

    void Start()
    {
        Vector3 rot = transform.localRotation.eulerAngles;
        rotY = rot.y;
        rotX = rot.x;

    }

    void Update()
    {
        float mouseX = Input.GetAxis("Mouse X");
        // Mouse Y is negated so that moving the mouse up lowers rotX, which pitches the view
        // upward in Unity.
        float mouseY = -Input.GetAxis("Mouse Y");

        rotY += mouseX * mouseSensitivity * Time.deltaTime;
        rotX += mouseY * mouseSensitivity * Time.deltaTime;

        rotX = Mathf.Clamp(rotX, -clampAngle, clampAngle);

        Quaternion localRotation = Quaternion.Euler(rotX, rotY, 0.0f);
        transform.rotation = localRotation;

    }

}
