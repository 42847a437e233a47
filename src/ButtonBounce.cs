/*
 * Gives a UI element a press bounce: pointer down shrinks it by a tenth and plays a click sound,
 * and pointer up tweens it back. Both handlers do nothing while an attached Button is not
 * interactable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonBounce : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    private float oScale;
    private Vector3 oRot;
    private Button button;
    private bool canRotate = true;

    void Awake() {
        button = GetComponent<Button>();
        oRot = transform.localEulerAngles;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (button && !button.interactable) {
            return;
        }

        // The resting scale is read on the first press or release, with 0 meaning not yet read;
        // for example, a scale of 1 shrinks to 0.9.
        if (oScale == 0) {
            oScale = transform.localScale.x;
        }
        transform.DOScale(oScale - oScale / 10f, 0.08f)
            .SetEase(Ease.InOutQuad);

        SoundManager.instance.PlaySound("uiClick", AudioGroup.Effects);
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (button && !button.interactable) {
            return;
        }

        if (oScale == 0) {
            oScale = transform.localScale.x;
        }
        transform.DOScale(oScale, 0.08f)
            .SetEase(Ease.InOutQuad);
    }
}
