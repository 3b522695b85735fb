/*
 * Builds the standard in-game control panel and turns its button and tilt input into the car's
 * drive input. The MonoBehaviour holds only the serialized scene references, and the nested Init
 * does all the wiring once, when it is constructed. The go zone and an optional back button each
 * become a held-down flag. These flags are zipped with the inherited tilt value, and every change
 * rewrites carInput. The panel's vertical position follows the pause state at start and the
 * moveGUIUp stream after that, and the health bar is either bound to the hit points or disabled.
 */
using System.Runtime.InteropServices;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Game;
using Assets.Code.UI;
using Code.events;
using com.beltelor.LORVARELGame.Components.Audio;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELGame.unity_serialization;
using com.beltelor.LORVARELGame.unity_serialization.colors;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Unity;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.PlayUI {
  public class StandardPlayUI : PlayUI {
    [SerializeField, NotNull] private Transform uIPosition;
    [SerializeField, NotNull] private HealthBarBindingOption healthBar;
    [SerializeField, NotNull] private BackButtonBindingOption backButtonOpt;
    [SerializeField, NotNull, FormerlySerializedAs("goButton")] public UIDownUp goZone;
    [SerializeField, NotNull] public Image goButtonImage;
    /// <summary>
    /// Local Y offset in units given to uIPosition while the GUI is moved up or the game is paused;
    /// otherwise the offset is 0.
    /// </summary>
    [SerializeField] private int bannerOffsetY = 75;
    [SerializeField, NotNull] protected Image leftTiltImage;
    [SerializeField, NotNull] protected Image rigthTiltImage;

    public StandardPlayUI() {}

    /// <summary>
    /// Bundles the inputs that each Init constructor in this hierarchy passes down to
    /// StandardPlayUI.Init.
    /// </summary>
    public struct StandardPlayUIConstructorParams {
      public readonly WorldBinding selectedWorld;
      public readonly IRxVal<bool> moveGUIUp;
      public readonly Option<IRxVal<uint>> hpOpt;
      public readonly BaseCar car;
      public readonly UnityOptionGraphicStyle graphicStyleOpt;
      public readonly PausePanelBinding pausePanel;

      public StandardPlayUIConstructorParams(
        WorldBinding selectedWorld, IRxVal<bool> moveGUIUp, Option<IRxVal<uint>> hpOpt,
        BaseCar car, UnityOptionGraphicStyle graphicStyleOpt, PausePanelBinding pausePanel
      ) {
        this.selectedWorld = selectedWorld;
        this.moveGUIUp = moveGUIUp;
        this.hpOpt = hpOpt;
        this.car = car;
        this.graphicStyleOpt = graphicStyleOpt;
        this.pausePanel = pausePanel;
      }
    }

    public class Init : PlayUI.Init {
      public readonly StandardPlayUI backing;
      
      protected PlayUI.PlayUIButton go;

      /// <summary>
      /// Hides the go button's image together with the car controls, so the button is not drawn
      /// while input is off.
      /// </summary>
      public override void setCarControlsActive(bool active) {
        base.setCarControlsActive(active);
        backing.goButtonImage.enabled = active;
      }

      string initErrorMsg(string property) =>
        $"Initializing {nameof(StandardPlayUI)}({backing.name}) with {property}, " + 
        "but it is not defined!";

      /// <summary>
      /// Maps ((goHeld, backHeld), tilt) to a CarInput: BaseCar.driveMode receives both booleans
      /// and tilt is passed through unchanged.
      /// </summary>
      void setCarInput(Tpl<Tpl<bool, bool>, float> input) =>
        carInput = new PlayScreen.CarInput(
          BaseCar.driveMode(input._1._1, input._1._2),
          input._2
        );

      public Init(
        StandardPlayUI backing, StandardPlayUIConstructorParams parameters
      ) : base(backing) {
        this.backing = backing;
 
        // Sets the starting offset from the current pause state, because the moveGUIUp
        // subscription below only acts on later changes; with bannerOffsetY 75 and the game
        // paused, the panel starts at y = 75.
        backing.uIPosition.localPosition = new Vector3(
          0,
          (_pauseState.value == PauseState.PAUSED) ? backing.bannerOffsetY : 0
        );

        go = new PlayUIButton(
          backing, go: new[] {backing.goZone.gameObject},
          controls: new[] {InputController.playerActions.a}
        );
        // Gives true from a press until its release and starts as false, so the car does not
        // accelerate before the first press.
        IRxVal<bool> goForward = go.onDown.map(_ => true).join(go.onUp.map(_ => false)).toRxVal(false);

        if (parameters.selectedWorld.tiltControlsColorsBeingUsed) {
          backing.leftTiltImage.color = parameters.selectedWorld.tiltControlsColor;
          backing.rigthTiltImage.color = parameters.selectedWorld.tiltControlsColor;
        } 

        parameters.moveGUIUp.subscribeWhileAlive(
          backing, b => backing.uIPosition.localPosition = new Vector3(0, b ? backing.bannerOffsetY : 0)
        );

        // Stays a constant false when backButtonOpt holds no binding, so the zip below always has
        // a second flag.
        IRxVal<bool> buttonPressed = new RxRef<bool>(false);
        foreach (var button in backing.backButtonOpt.value) {
          var backButton = button.backButton;
          button.enable();
          var backButtonClick = new PlayUIButton(
            backing, go: new[] {backButton.button.gameObject}, 
            controls: new[] {InputController.playerActions.b}
          );
          // Fires the back button's pressed and released callbacks as side effects of mapping,
          // then yields true while the button is held.
          buttonPressed = ObservableOps.join(
            backButtonClick.onDown.map(_ => {
              backButton.buttonPressed.invoke();
              return true;
            }),
            backButtonClick.onUp.map(_ => {
              backButton.buttonReleased.invoke();
              return false;
            })).toRxVal(false);
        }

        // Combines into ((goForward, buttonPressed), tilt); setCarInput runs with the current
        // triple whenever any one of them changes.
        IRxVal<Tpl<Tpl<bool, bool>, float>> inputObs = RxValOps.zip(
            goForward,
            buttonPressed)
            .zip(tilt);
        inputObs.subscribeWhileAlive(backing, setCarInput);

        // With hit points given, a configured health bar is bound to them, and a missing one is
        // only logged. With no hit points, any health bar is disabled.
        if (parameters.hpOpt.isDefined) {
          var hp = parameters.hpOpt.get;
          if (backing.healthBar.isDefined) {
            backing.healthBar.value.get.init(hp);
          }
          else {
            if (Log.isError) Log.error(initErrorMsg("healthBar"));
          }
        }
        else {
          foreach (var healthBarBinding in backing.healthBar.value) healthBarBinding.disable();
        }
      }
    }
  }
}
