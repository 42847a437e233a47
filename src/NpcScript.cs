/*
 * Makes an NPC wander. It walks with its NavMeshAgent to a point from NpcManager, waits there 10
 * to 20 seconds, then picks the next point. Meanwhile Update feeds its speed to the animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NpcScript : MonoBehaviour {

	Animator anim;
	NavMeshAgent agent;

	void Awake () {
		anim = GetComponent<Animator>();
		agent = GetComponent<NavMeshAgent>();
	}

	void Start () {
		FindNewWaypoint();
	}

	void Update () {
		// Forward is 0 when the agent is stopped and speed / 5 while it moves, so speed 5 gives 1.
		anim.SetFloat("Forward", agent.velocity.normalized.magnitude * (agent.speed / 5));
	}

	IEnumerator SetPos (Vector3 pos)
	{
		agent.SetDestination(pos);
		yield return new WaitForEndOfFrame();
		yield return new WaitUntil(() => agent.remainingDistance == 0);
		yield return new WaitForSeconds(Random.Range(10f, 20f));
		FindNewWaypoint();
	}

	void FindNewWaypoint ()
	{
		StartCoroutine(SetPos(NpcManager.instance.GetPos()));
	}
}
