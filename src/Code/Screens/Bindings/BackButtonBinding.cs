/*
 * Holds a back button and can turn its own object on; the Serializable subclass gives UnityOption
 * a non-generic type for this binding.
 */
using System;
using Assets.Code.UI;
using com.beltelor.LORVARELGame.unity_serialization;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class BackButtonBinding : MonoBehaviour {
    public BackButton backButton;

    public void enable() => gameObject.SetActive(true);
  }

  [Serializable] public class BackButtonBindingOption : UnityOption<BackButtonBinding> {}
}
