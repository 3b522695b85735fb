/*
 * Each frame copies targetPercentage into an image fill, clamped to 0..1, so 1.3 shows a full bar.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  public class SpeedometerBinding : MonoBehaviour {
    [SerializeField, NotNull] private Image fill;
    public float targetPercentage;

    private void Update() => fill.fillAmount = Mathf.Clamp(targetPercentage, 0, 1);
  }
}
