/*
 * Runs a three-step tutorial text. StartRound shows step 0, Update advances when the player moves
 * and then swings, and CantCutBig at step 2 shows the last text and destroys this object.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class TutorialManager : MonoBehaviour
{
    [Header("Tutorial")]
    public TextMeshProUGUI tutText;
    public string[] tutorialWords;
    /// <summary>
    /// Stays false while a fade runs, so a step cannot advance twice.
    /// </summary>
    bool tutorialListen;
    int tutorialStep;

    void OnEnable()
    {
        EventManager.StartListening("CantCutBig", CantCutTut);
        EventManager.StartListening("StartRound", StartTutorial);
    }
    void OnDisable()
    {
        EventManager.StopListening("CantCutBig", CantCutTut);
        EventManager.StopListening("StartRound", StartTutorial);
    }

    void Start()
    {
        tutText.alpha = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (tutorialListen)
        {
            if (tutorialStep == 0 && PlayerController.instance.currentSpeed.magnitude > 0f)
            {
                NextTutorial();
            }
            else if(tutorialStep == 1 && PlayerController.instance.swinging)
            {
                NextTutorial();
            }
        }
    }
    void StartTutorial()
    {
        print("start tutorial");
        tutorialStep = 0;

        // tutorialWords needs at least three entries, since steps 0 to 2 index it.
        tutText.text = tutorialWords[tutorialStep];

        tutText.DOFade(1, .3f).OnComplete(delegate ()
        {
            tutorialListen = true;
        });
    }
    void NextTutorial()
    {
        tutorialListen = false;

        // Incremented before the sequence runs, so the callback reads the new step's text.
        tutorialStep++;

        Sequence s = DOTween.Sequence();

        s.AppendInterval(1).Append(tutText.DOFade(0, .3f)).AppendCallback(delegate ()
        {
            tutText.text = tutorialWords[tutorialStep];
        });

        // At step 2 the new text stays hidden until LastTutorial fades it in.
        if (tutorialStep < 2)
        {
            s.Append(tutText.DOFade(1, .3f));
        }

        s.AppendCallback(delegate ()
        {
            tutorialListen = true;
        });
    }


    void LastTutorial()
    {
        tutorialListen = false;

        tutText.DOFade(1, .3f);

        // Delayed 2 s, so the text shows briefly, fades over 0.3 s, then the object is destroyed.
        tutText.DOFade(0, .3f).SetDelay(2).OnComplete(delegate ()
        {
            Destroy(gameObject);
        });
    }


    void CantCutTut()
    {
        if(tutorialStep == 2 && tutorialListen)
        {
            LastTutorial();
        }
    }
}
