using UnityEngine;
using UnityEngine.UI;

public class UVScroll : MonoBehaviour
{
    RawImage raw;
    public Vector2 speed;
    // Start is called before the first frame update
    void Start()
    {
        raw = GetComponent<RawImage>();
    }

    // Update is called once per frame
    void Update()
    {
        Rect r = raw.uvRect;

        // Speed is in UV units per second; the offset keeps growing and never wraps back.
        r.position += speed * Time.deltaTime;

        raw.uvRect = r;
    }
}
