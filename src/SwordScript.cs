/*
 * Sizes the sword blade each frame from the player's currentSwordHeight, stretching its Y scale to
 * 0.73 of that height. It places the tip and top markers at that height, the bottom marker at its
 * negative, and scales the slash effect to half the blade's Y scale. Because this runs in
 * LateUpdate, it picks up any height tween applied earlier in the same frame.
 */
using DG.Tweening;
using UnityEngine;

public class SwordScript : MonoBehaviour 
{
    public Transform top;
    public Transform bottom;
    public Transform swordTip;
    private PlayerController player;
    public Collider col;

    public Transform swordSlash;

    void Awake()
    {
        col = GetComponent<Collider>();
        player = GetComponentInParent<PlayerController>();
    }

    protected void LateUpdate()
    {
        // Reads the static PlayerController instance, not the parent player cached in Awake.
        float height = PlayerController.instance.currentSwordHeight*0.73f;
            transform.localScale = new Vector3(transform.localScale.x, height, transform.localScale.z);

        swordTip.localPosition = new Vector2(0, height);
        top.localPosition = new Vector2(0, height);
        bottom.localPosition = new Vector2(0, -height);

        swordSlash.localScale = Vector3.one * (transform.localScale.y*0.5f);
    }

    void OnCollisionEnter(Collision info)
    {

    }
}
