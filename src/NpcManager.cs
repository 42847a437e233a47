/*
 * Gathers its child transforms as waypoints and hands out a random one snapped onto the NavMesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NpcManager : MonoBehaviour
{
    public static NpcManager instance;
    public List<Transform> wayPoints;

    void Awake()
    {
        instance = this;

        for (int i = 0; i < transform.childCount; i++)
        {
            wayPoints.Add(transform.GetChild(i));
        }
    }

    public Vector3 GetPos()
    {
        // The int Range excludes its upper bound, so num is always a valid index; sampling
        // searches 50 units on area mask 1.
        int num = Random.Range(0, instance.wayPoints.Count);

        NavMeshHit hit;
        NavMesh.SamplePosition(wayPoints[num].position, out hit, 50, 1);
        return hit.position;
    }
}
