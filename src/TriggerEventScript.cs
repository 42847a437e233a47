/*
 * Invokes the configured UnityEvent whenever a collider with the chosen tag enters this trigger.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

public class TriggerEventScript : MonoBehaviour
{
    public UnityEvent yourCustomEvent;
    public string compareTag = "Player";

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.CompareTag(compareTag))
        {
            yourCustomEvent.Invoke();
        }
    }
}
