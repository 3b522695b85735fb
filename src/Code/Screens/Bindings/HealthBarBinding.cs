/*
 * Shows hit points as an image fill. init draws the current value at once, then passes show to
 * subscribeWhileAlive with this component, so later values redraw the bar.
 */
using System;
using com.beltelor.LORVARELGame.unity_serialization;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Unity;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  public class HealthBarBinding : MonoBehaviour {
    [SerializeField, NotNull] private Image fill;
    [SerializeField] private uint maxHp = 3;

    public void init(IRxVal<uint> hp) {
      show(hp.value);
      hp.subscribeWhileAlive(this, show);
    }

    /// <summary>
    /// The float cast keeps the division from being integer division, which would give 2/3 = 0;
    /// with the cast, 2 of 3 gives a fill of about 0.667.
    /// </summary>
    private void show(uint hp) => fill.fillAmount = (float) hp / maxHp;

    public void disable() => gameObject.SetActive(false);
  }

  [Serializable] public class HealthBarBindingOption : UnityOption<HealthBarBinding> {}
}
