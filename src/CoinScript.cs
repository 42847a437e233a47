/*
 * Animates a spawned coin and credits it to the player. The coin pops out from zero scale toward a
 * random nearby spot with a hop, then spins and bobs forever. After a short random wait it adds
 * one gold and flies into the player, shrinking until it destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CoinScript : MonoBehaviour {
    void Start() {
        // A random point within radius 2 is moved from the XY plane onto the ground XZ plane, so
        // the coin scatters sideways rather than up.
        Vector3 randomPos = Random.insideUnitCircle * 2;
        randomPos.z = randomPos.y;
        randomPos.y = 0;
        float oScale = transform.localScale.x;
        transform.localScale = Vector2.zero;

        transform.DOBlendableRotateBy(Vector3.up * 180, 4, RotateMode.Fast)
            .SetLoops(-1, LoopType.Incremental)
            .SetEase(Ease.Linear);

        Sequence myRandomMove = DOTween.Sequence();
        myRandomMove
            .Join(transform.DOScale(oScale, 0.1f))
            .Join(transform.DOBlendableMoveBy(randomPos, 0.3f))
            .Join(transform.DOBlendableMoveBy(Vector2.up * Random.Range(2f, 3.5f), 0.2f)
                .SetLoops(2, LoopType.Yoyo));

        transform.DOBlendableMoveBy(Vector2.up * 0.5f, 2)
            .SetLoops(-1, LoopType.Yoyo)
            .SetDelay(0.8f);

        StartCoroutine(GiveCoin());
    }

    IEnumerator GiveCoin() {
        yield return new WaitForSeconds(Random.Range(0.3f, 0.7f));
        // The target is the player's position at this moment, so the coin flies to where the
        // player was, not where they move to.
        Vector3 target = PlayerController.instance.transform.position;
        // Gold is only counted when a GameManager exists, but the sound and fly-in still play
        // without one.
        if (GameManager.instance) {
            GameManager.instance.saveData.goldCount++;
            UIManager.instance.UpdateGoldText();
        }
        SoundManager.instance.PlaySound("coinCollect", AudioGroup.Effects);

        transform.DORotate(Vector3.up * 1080, 0.5f, RotateMode.FastBeyond360)
            .SetEase(Ease.InExpo);
        transform.DOMove(target, 0.2f)
            .SetDelay(0.6f);
        transform.DOScale(0, 0.2f)
            .SetDelay(0.6f)
            .OnComplete(() => {
                Destroy(gameObject);
            });
    }
}
