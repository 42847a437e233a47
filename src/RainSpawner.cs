/*
 * Drops objective objects over a circular area, one at a time from a coroutine, spacing them so
 * all num drops fall within a third of the round's totalTime. Each drop is tagged Objective,
 * placed at a random point within radius on the horizontal plane, given a random rotation and
 * grown from zero to a random size. For example, totalTime 90 and num 30 gives one drop per
 * second, finishing after 30 seconds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RainSpawner : MonoBehaviour
{
    public float radius;
    public GameObject obj;
    public int num;
    private int currentAmount = 0;

    private void Start()
    {
        StartCoroutine(StartRain(num));
    }

    IEnumerator StartRain(int amount)
    {
        while (currentAmount < amount)
        {            
            GameObject drop = Instantiate(obj, transform);
            drop.tag = "Objective";
            Vector2 point = Random.insideUnitCircle;
            Vector3 pos = transform.position + new Vector3(point.x, 0, point.y) * radius;
            drop.transform.position = pos;
            drop.transform.rotation = Random.rotation;
            drop.transform.localScale = Vector3.zero;
            drop.transform.DOScale(Random.Range(5f, 17f), 0.5f);
            currentAmount++;
            // The Rigidbody is attached only after the spawn frame ends, so the drop stays still
            // until then.
            yield return new WaitForEndOfFrame();
            drop.AddComponent(typeof(Rigidbody));
            yield return new WaitForSeconds(RoundManager.instance.round.roundInfo.totalTime / 3f / num);
        }
    }
}
