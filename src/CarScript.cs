using UnityEngine;

public class CarScript : MonoBehaviour {
    public float speed;

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // Moves along the car's own right axis at speed units per second.
        transform.position += transform.right * speed * Time.deltaTime;
    }
}
