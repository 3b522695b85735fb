/*
 * Fades a T component's color from the subclass's starting color, read in Awake, to a set color
 * over duration seconds, passing each frame's blend to SetColor.
 */
using UnityEngine;

namespace Assets.MiniScripts.Util
{
    public abstract class TweenColorBase<T> : MonoBehaviour where T : Component
    {
        [SerializeField] private Color color;
        [SerializeField] private float duration = 1;
        protected T component;
        protected Color originalColor;
        private float elapsed;

        private void Awake()
        {
            component = GetComponent<T>();
            originalColor = SetOriginalColor();
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            // Lerp clamps the fraction: with duration 2, 0.5 s in gives a quarter blend, and after
            // 2 s the target color holds.
            SetColor(Color.Lerp(originalColor, color, elapsed / duration));
        }

        public abstract Color SetColor(Color color = new Color());
        public abstract Color SetOriginalColor();
    }
}
