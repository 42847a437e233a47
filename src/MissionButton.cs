using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A mission entry of the mission menu; its click is wired to MenuManager.StartMission in the scene.
/// </summary>
public class MissionButton : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public Image bgImage;

    public void Init(Level level)
    {
        nameText.text = level.round.roundInfo.roundName;
        bgImage.sprite = level.bg;
    }
}
