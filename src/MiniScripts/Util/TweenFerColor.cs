/*
 * Applies a color to every material on the attached renderer and takes the starting color from the
 * renderer's first material.
 */
using UnityEngine;

namespace Assets.MiniScripts.Util
{
    [RequireComponent(typeof(Renderer))]
    internal class TweenFerColor : TweenColorBase<Renderer>
    {
        public override Color SetColor(Color color = new Color())
        {
            foreach (var material in component.materials)
            {
                material.color = color;
            }

            // The result is the stored original color, not the color just applied.
            return originalColor;
        }

        public override Color SetOriginalColor()
        {
            return component.material.color;
        }
    }
}
