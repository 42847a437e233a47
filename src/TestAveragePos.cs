using UnityEngine;

public class TestAveragePos : MonoBehaviour
{
    public Transform[] spheres;
    public Transform middle;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 avgPos = Vector3.zero;

        foreach(Transform sphere in spheres)
        {
            avgPos += sphere.position;
        }

        // An empty spheres array divides by zero and gives the marker a NaN position.
        avgPos /= spheres.Length;
        middle.position = avgPos;
    }
}
