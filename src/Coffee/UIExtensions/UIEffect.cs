/*
 * Declares the option enums for UI effect modes, colour blending, blur, shadow style and effect
 * area, plus an interface exposing a settable parameter index and a ParameterTexture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public enum EffectMode
    {
        None, Grayscale, Sepia, Nega, Pixel
    }

    public enum ColorMode
    {
        Multiply, Fill, Add, Subtract
    }

    public enum BlurMode
    {
        None, FastBlur, MediumBlur, DetailBlur
    }

    public enum ShadowStyle
    {
        None, Shadow, Outline, Outline8, Shadow3
    }

    public enum EffectArea
    {
        RectTransform, Fit, Character
    }

    public interface IParameterTexture
    {
        int parameterIndex { get; set; }
        ParameterTexture ptex { get; }
    }
}
