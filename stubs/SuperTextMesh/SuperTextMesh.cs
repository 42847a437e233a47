// Stand-in for the Super Text Mesh package: setting text starts revealing it a character at a
// time; SpeedRead shows the rest at once and UnRead hides it. Nothing is drawn.
using UnityEngine;

public class SuperTextMesh : MonoBehaviour
{
    public enum Alignment { Left, Center, Right, Justified }
    public Alignment alignment;
    /// <summary>Seconds between characters.</summary>
    public float readDelay = 0.05f;
    string full = "";
    float shown;

    public string text
    {
        get => full;
        set { full = value ?? ""; shown = 0; reading = full.Length > 0; }
    }
    public bool reading { get; private set; }
    public string shownText => full.Substring(0, (int)shown);

    public void SpeedRead() { shown = full.Length; reading = false; }
    public void UnRead() { shown = 0; reading = false; }

    void Update()
    {
        if (!reading) return;
        shown = Mathf.Min(full.Length, shown + Time.deltaTime / readDelay);
        reading = shown < full.Length;
    }
}
