/*
 * A UI button with its own press and release events, created once for each instance.
 */
using Code.events;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.UI {
  public class BackButton : MonoBehaviour {
    public Button button;
    public readonly CodeEvent buttonPressed = new CodeEvent();
    public readonly CodeEvent buttonReleased = new CodeEvent();
  }
}
