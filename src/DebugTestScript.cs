/*
 * Sizes a box to the player's current sword height and places it beside dude. On left click, it
 * box-casts the box downward to count hits.
 */
using UnityEngine;

public class DebugTestScript : MonoBehaviour {
    public LayerMask mask;
    public Transform dude;
    public float dudeHeight;

    public float height;
    void Update() {
        height = PlayerController.instance.currentSwordHeight;
        // The centre sits half a height above dudeHeight and half a height to dude's left, so the
        // box's lower edge rests at dudeHeight and its right edge lines up with dude.
        transform.position = dude.position + Vector3.up * (dudeHeight + height / 2) + -dude.right * (height / 2);
        transform.localScale = new Vector3(height, height, 0.5f);
        transform.rotation = dude.rotation;

        if (Input.GetMouseButtonDown(0)) {
            TestRaycast();
        }
    }

    void TestRaycast() {
        // Sweeps the shown box down by height against mask; the hit count is printed for testing.
        RaycastHit[] hits = Physics.BoxCastAll(transform.position, new Vector3(height / 2, height / 2, 0.25f), Vector3.down,
            Quaternion.LookRotation(dude.forward, dude.up), height, mask.value);
        print(hits.Length);
    }
}
