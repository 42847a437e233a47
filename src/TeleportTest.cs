/*
 * On each left click, shifts the object 100 units along X and tells the virtual camera the target
 * warped by the same offset, so the camera jumps with it.
 */
using Cinemachine;
using UnityEngine;

public class TeleportTest : MonoBehaviour
{
    public CinemachineVirtualCamera cam;

    void Teleport()
    {
        transform.position += Vector3.right * 100;
        cam.OnTargetObjectWarped(transform, Vector3.right * 100f);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Teleport();
        }
    }
}
