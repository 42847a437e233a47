// Stand-in for the UIEffect package (Coffee.UIExtensions): the effect factor of UIEffect, and
// UITransitionEffect's Show and Hide, which move its factor to 1 or 0 over duration. The enums and
// IParameterTexture that the project keeps in src/Coffee are not repeated here.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class ParameterTexture { }

    public class UIEffect : MonoBehaviour
    {
        public float effectFactor = 1;
    }

    public class UITransitionEffect : MonoBehaviour
    {
        public float duration = 1;
        public float effectFactor = 1;
        float target = 1;

        public void Show() { effectFactor = 0; target = 1; }
        public void Hide() { effectFactor = 1; target = 0; }

        void Update()
        {
            float step = Time.deltaTime / duration;
            effectFactor = target > effectFactor ? Mathf.Min(target, effectFactor + step) : Mathf.Max(target, effectFactor - step);
        }
    }
}
