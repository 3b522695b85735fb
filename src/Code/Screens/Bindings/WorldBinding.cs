/*
 * Inspector settings for whether tilt controls are tinted, and in which color.
 */
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class WorldBinding : MonoBehaviour {
    public bool tiltControlsColorsBeingUsed;
    public Color tiltControlsColor;
  }
}
