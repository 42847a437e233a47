/*
 * Moves the player between an interior's entrance and exit points behind a transition. Actions are
 * locked during a one-second wait, and new teleports are blocked for a second afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteriorScript : MonoBehaviour {
    public Transform entrance, exit;
    bool canTeleport;

    void Start() {
        canTeleport = true;
    }

    public void Teleport(string name) {
        if (canTeleport == false)
            return;
        StartCoroutine(Teleporter(name));
    }

    IEnumerator Teleporter(string name) {
        SoundManager.instance.PlaySound("doorOpen", AudioGroup.Effects);
        StartCoroutine(SceneChange.instance.InteriorTransition());
        PlayerController.instance.LockActions(true);
        yield return new WaitForSeconds(1);
        // Entering places the player at exit and leaving places them at entrance. Any other name
        // still runs the cooldown but moves nothing.
        if (name == "Entrance") {
            Vector3 diff = exit.position - PlayerController.instance.transform.position;
            PlayerController.instance.transform.position = exit.position;
            // Tells the camera the target jumped by diff, so it moves with the target instead of
            // blending across the gap.
            PlayerController.instance.currentCam.OnTargetObjectWarped(PlayerController.instance.targetGroup, diff);
        } else if (name == "Exit") {
            Vector3 diff = entrance.position - PlayerController.instance.transform.position;
            PlayerController.instance.transform.position = entrance.position;
            PlayerController.instance.currentCam.OnTargetObjectWarped(PlayerController.instance.targetGroup, diff);
        }
        StartCoroutine(pauseTeleport());
        PlayerController.instance.LockActions(false);
    }

    IEnumerator pauseTeleport() {
        canTeleport = false;
        yield return new WaitForSeconds(1f);
        canTeleport = true;
    }
}
