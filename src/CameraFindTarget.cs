/*
 * When DoneLoading fires, makes this object's Cinemachine virtual camera follow and look at the
 * GameObject named by find, and leaves the camera unchanged if none is found.
 */
using UnityEngine;
using Cinemachine;

public class CameraFindTarget : MonoBehaviour {
    public string find;

    void OnEnable() {
        EventManager.StartListening("DoneLoading", Find);
    }

    void OnDisable() {
        EventManager.StopListening("DoneLoading", Find);
    }

    void Find() {
        CinemachineVirtualCamera cam = GetComponent<CinemachineVirtualCamera>();

        GameObject found = GameObject.Find(find);
        Transform playerObj = found ? found.transform : null;
        if (playerObj) {
            cam.Follow = playerObj;
            cam.LookAt = playerObj;
        }
    }
}
