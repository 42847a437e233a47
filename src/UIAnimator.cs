/*
 * Holds the game's UI animations as DOTween tweens, reached through the static instance set in
 * Awake: the round title pop-in, a letter-by-letter bubble, the dialogue panel, a HUD fade and a
 * cut-quality popup. The qualityTextAnim flag blocks new quality popups until the current one
 * finishes.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimator : MonoBehaviour
{
    [Header("Start Round")]
    public Transform startRound;

    [Header("Gameplay")]
    public SuperTextMesh qualityText;
    private bool qualityTextAnim = false;
    public CanvasGroup hudGroup;

    public RectTransform cutObjBubble;

    [Header("Dialogue")]
    public GameObject dialogueObj;
    public RectTransform dialogueBG;
    public RectTransform dialogueText;
    public RectTransform dialogueImage;

    public static UIAnimator instance;

    private void Awake()
    {
        instance = this;
    }

    //Zoom in on the round title
    public void TitleEnter()
    {
        startRound.gameObject.SetActive(true);
        startRound.localScale = Vector2.zero;
        // The title pops in after 0.5 seconds, holds, and hides itself 2.6 seconds after the call.
        DOTween.Sequence().AppendInterval(0.5f)
                          .Append(startRound.DOScale(Vector2.one, 0.1f))
                          .Append(startRound.DOPunchScale(Vector3.one*0.3f, 0.3f))
                          .AppendInterval(1.5f)
                          .Append(startRound.DOScale(Vector2.zero, 0.2f))
                          .AppendCallback(() => { startRound.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Letters are staggered 0.1 seconds apart; each overshoots to 1.1, dips to 0.9 and settles at
    /// 1 over 0.5 seconds. Hiding shrinks the letters but leaves the bubble active, unless instant
    /// is set.
    /// </summary>
    public void ShowObjBubble(bool show, bool instant = false)
    {
        for(int i = 0; i < cutObjBubble.childCount; i++)
        {
            Transform letter = cutObjBubble.GetChild(i);
            if(instant)
            {
                letter.localScale = show ? Vector2.one : Vector2.zero;
                cutObjBubble.gameObject.SetActive(show);
                continue;
            }

            if (show) {
                cutObjBubble.gameObject.SetActive(true);
                letter.localScale = Vector2.zero;
                letter.DOScale(1.1f, 0.3f).SetDelay(i * 0.1f);
                letter.DOScale(0.9f, 0.1f).SetDelay(i * 0.1f + 0.3f);
                letter.DOScale(1f, 0.1f).SetDelay(i * 0.1f + 0.4f);

                continue;
            }
            else
            {
                letter.DOScale(0, 0.3f).SetDelay(i*0.1f);
            }
        }
    }

    public void ShowDialogue(bool show)
    {
        if (show)
        {
            dialogueObj.SetActive(true);
            // Positions are reset off-screen first, so the panel always slides in from the same
            // place.
            dialogueImage.anchoredPosition = new Vector2(dialogueImage.anchoredPosition.x, -200);
            dialogueBG.anchoredPosition = new Vector2(dialogueBG.anchoredPosition.x, -300);

            dialogueBG.DOAnchorPosY(0f, 0.3f).SetEase(Ease.OutBack);
            dialogueImage.DOAnchorPosY(80f, 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack);
        }
        else
        {
            // Exit moves run one after another, image then background, and the object is
            // deactivated only when both finish.
            Sequence seq = DOTween.Sequence();
            seq.Append(dialogueImage.DOAnchorPosY(-400f, 0.3f).SetEase(Ease.InBack))
                .Append(dialogueBG.DOAnchorPosY(-390f, 0.3f).SetEase(Ease.InBack))
                .AppendCallback(() =>
                {
                    dialogueObj.SetActive(false);
                });
        }
    }

    public void ShowHUD(bool show)
    {
        // Alpha starts from the other end so the fade always runs the full range.
        hudGroup.alpha = show ? 0 : 1;
        hudGroup.DOFade(show ? 1 : 0, 0.3f);
    }

    public void CutQuality(int quality)
    {
        // Calls made while a popup is running are dropped, not queued.
        if (qualityTextAnim) return;
        qualityTextAnim = true;
        // Any quality other than 0, 1 or 2 keeps the previous text but still plays the animation.
        switch(quality)
        {
            case 0:
                qualityText.text = "<c=rainbow2><w>PERFECT!";
                break;
            case 1:
                qualityText.text = "Great!"; 
                break;
            case 2:
                qualityText.text = "Ok";
                break;
        }
        Sequence seq = DOTween.Sequence();
        RectTransform qualityRect = qualityText.transform as RectTransform;
        // The text rises to 50, holds 0.2 seconds and drops to -100; the guard clears 0.8 seconds
        // after the start.
        seq.Append(qualityRect.DOAnchorPosY(50, 0.3f))
           .AppendInterval(0.2f)
           .Append(qualityRect.DOAnchorPosY(-100, 0.3f))
           .AppendCallback(() =>
           {
               qualityTextAnim = false;
           });
    }
}
