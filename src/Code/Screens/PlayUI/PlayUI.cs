/*
 * Turns two tilt controls, each an on-screen object plus controller actions, into one tilt value
 * for the car. Init builds a PlayUIButton for each side. Each button feeds its objects' UIDownUp
 * down and up events, and a once-a-frame poll of its PlayerActions, into its onDown and onUp
 * subjects. Init then maps left down to 1, right down to -1 and any release to 0, and keeps the
 * latest as tilt. Init reads the backing's tilt fields at once, so they must be set first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Models;
using Assets.Code.Screens.Game;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public abstract class PlayUI : MonoBehaviour {
    [SerializeField, NotNull] private UIDownUp leftTilt;
    [SerializeField, NotNull] private UIDownUp rightTilt;

    public class Init {
      private readonly PlayUI backing;
      public PlayScreen.CarInput carInput;
      protected readonly IRxVal<PauseState> _pauseState = PlayScreen.pauseState;
      protected readonly PlayUIButton lTiltButton;
      protected readonly PlayUIButton rTiltButton;
      protected readonly IRxVal<float> tilt;

      public Init(PlayUI backing) {
        this.backing = backing;
        lTiltButton = new PlayUIButton(
          backing, go: new[] {backing.leftTilt.gameObject},
          controls: new[] {InputController.playerActions.left, InputController.playerActions.leftTrigger}
        );
        rTiltButton = new PlayUIButton(
          backing, go: new[] {backing.rightTilt.gameObject},
          controls: new[] {InputController.playerActions.right, InputController.playerActions.rightTrigger}
        );
        var leftTiltObs = lTiltButton.onDown.map(_ => 1f).join(lTiltButton.onUp.map(_ => 0.0f));
        var rightTiltObs = rTiltButton.onDown.map(_ => -1f).join(rTiltButton.onUp.map(_ => 0.0f));
        // Starts at 0. For example, hold left (1), then press right (-1), then let go of right:
        // tilt is 0 even though left is still held.
        tilt = leftTiltObs.join(rightTiltObs).toRxVal(0.0f);
      }

      public virtual void setCarControlsActive(bool active) {
        backing.leftTilt.gameObject.SetActive(active);
        backing.rightTilt.gameObject.SetActive(active);
      }
    }

    public class PlayUIButton {
      public readonly Subject<Unit> onDown = Subject<Unit>.create();
      public readonly Subject<Unit> onUp = Subject<Unit>.create();
      public IList<PlayerAction> actions;

      public PlayUIButton(PlayUI backing, GameObject[] go, IList<PlayerAction> controls) {
        actions = controls;
        foreach (var target in go) {
          // Reuses a UIDownUp that is already on the target, and adds one only if there is none.
          var downUp = target.GetComponent<UIDownUp>() ?? target.AddComponent<UIDownUp>();
          downUp.onDown.subscribe(onDown.push);
          downUp.onUp.subscribe(onUp.push);
        }
        backing.StartCoroutine(pollActions());
      }

      private IEnumerator pollActions() {
        // pressed starts false, so nothing is pushed until an action is first pressed; after that,
        // only changes push, one event per edge.
        var pressed = false;
        while (true) {
          var pressedNow = actions.Any(action => action.IsPressed);
          if (pressedNow != pressed) (pressedNow ? onDown : onUp).push(F.unit);
          pressed = pressedNow;
          yield return null;
        }
      }
    }
  }
}
