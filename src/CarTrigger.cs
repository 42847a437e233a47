/*
 * Checks objects entering this trigger for the Car tag.
 */
using UnityEngine;

public class CarTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Car")) {

        }
    }
}
