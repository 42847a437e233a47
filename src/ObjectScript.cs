/*
 * Shrink runs as a coroutine. It waits 3 seconds, makes the body kinematic, disables its collider,
 * tweens the scale to zero over 1.3 seconds, then destroys the GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObjectScript : MonoBehaviour {

	public bool original = false;

	Rigidbody rb;
	Collider col;
	public Color objColor = Color.black;

	void Awake () {
		rb = GetComponent<Rigidbody>();
		col = GetComponent<Collider>();
	}

	public IEnumerator Shrink () {
		
		yield return new WaitForSeconds(3);
		
		rb.isKinematic = true;
		col.enabled = false;
		transform.DOScale(0, 1.3f).OnComplete(() => Destroy(gameObject));
	}
}
