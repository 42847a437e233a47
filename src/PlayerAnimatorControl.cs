/*
 * Public hooks that forward to PlayerController.instance. They enable the sword collider, play the
 * slash and hit particles, and end a low cut by calling LowCut and clearing swinging.
 */
using UnityEngine;

public class PlayerAnimatorControl : MonoBehaviour {

	[Header ("Effects")]
	public ParticleSystem swordSlashPart;
	public ParticleSystem swordHitPart;

	public void EnableCollider () {
		if (PlayerController.instance) {
			PlayerController.instance.swordScript.col.enabled = true;
		}
	}

	public void PlaySwordSlash () {
		if (swordSlashPart) {
			swordSlashPart.Play();
		}
	}

	public void PlaySwordHit (Vector3 pos) {
		swordHitPart.transform.position = pos;
		swordHitPart.Play();
	}

	public void CutLow () {
		PlayerController.instance.LowCut();
		PlayerController.instance.swinging = false;
	}
}
