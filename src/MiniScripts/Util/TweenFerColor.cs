using UnityEngine;

namespace Assets.MiniScripts.Util
{
    [RequireComponent(typeof(Renderer))]
    internal class TweenFerColor : TweenColorBase<Renderer>
    {
        public override Color SetColor(Color color = new Color())
        {
            int i = 0;
            foreach (var material in component.materials)
            {
                component.materials[i++].color = color;
            }

            return originalColor;
        }

        public override Color SetOriginalColor()
        {
            return component.material.color;
        }
    }
}
