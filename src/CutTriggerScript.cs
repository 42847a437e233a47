/*
 * Lets other code fire the inspector-assigned event, or spawn a copy of the particle prefab at
 * this object's position.
 */
using UnityEngine;
using UnityEngine.Events;

public class CutTriggerScript : MonoBehaviour {
    public UnityEvent yourCustomEvent;
    public string compareTag = "Sword";
    public GameObject particle;

    public void TriggerObject() {
        yourCustomEvent.Invoke();
    }

    public void SpawnParticle() {
        GameObject part = Instantiate(particle);
        part.transform.position = transform.position;
    }
}
