// The start: plays Unity's part and the play screen's, driven by typed commands.
using System;
using System.Linq;
using System.Reflection;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Game;
using Assets.Code.Screens.PlayUI;
using Assets.Code.UI;
using Assets.MiniScripts.Util;
using Code.events;
using com.beltelor.LORVARELGame.Components.Audio;
using com.beltelor.LORVARELGame.Components.Controller;
using com.beltelor.LORVARELGame.unity_serialization;
using com.beltelor.LORVARELGame.unity_serialization.colors;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using InControl;
using UnityEngine;
using UnityEngine.UI;

static class Program {
  /// <summary>
  /// Creates a named object under parent, or at the root when parent is null; false keeps the given
  /// local placement instead of the world one.
  /// </summary>
  static GameObject make(string name, Component parent = null, bool active = true) {
    var go = new GameObject(name);
    go.transform.SetParent(parent?.transform, false);
    go.SetActive(active);
    return go;
  }

  /// <summary>
  /// The name matters: the down and up commands find UIDownUp components by their object's name.
  /// </summary>
  static T add<T>(string name, Component parent = null) where T : Component, new() => make(name, parent).AddComponent<T>();

  // Sets a serialized field, private or not, as loading a scene does.
  static V set<V>(object target, string field, V value) {
    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    var type = target.GetType();
    while (type.GetField(field, flags) == null) type = type.BaseType;
    type.GetField(field, flags).SetValue(target, value);
    return value;
  }

  /// <summary>
  /// Fills the option's isSome and _value fields, so null gives an empty option.
  /// </summary>
  static O option<O>(O opt, object value) {
    set(opt, "isSome", value != null);
    set(opt, "_value", value);
    return opt;
  }

  static Image image(Component on) => on.gameObject.AddComponent<Image>();
  /// <summary>
  /// activeSelf reads the object's own flag only, not whether its parents are active.
  /// </summary>
  static string shown(Component c) => c.gameObject.activeSelf ? "shown" : "hidden";

  static int Main(string[] args) {
    Log.isDebug = true;
    bool has(string flag) => args.Contains(flag);
    // The first argument picks the UI; any other word, or none, exits with 1 before anything else
    // is built.
    StandardPlayUI ui = args.FirstOrDefault() switch {
      "standard" => add<StandardPlayUI>("ui"), "tank" => add<TankPlayUI>("ui"),
      "cannon" => add<TankCannonTiltPlayUI>("ui"), "trains" => add<TrainsPlayUI>("ui"), _ => null
    };
    if (ui == null) {
      Console.WriteLine("usage: see README.md");
      return 1;
    }
    var car = add<BaseCar>("car");
    car.body = car.gameObject.AddComponent<Rigidbody2D>();
    car.carSprites = make("carSprites", car);
    var paint = car.carSprites.AddComponent<Renderer>();
    // Printed as paint; the paint test expects both to turn to the red set on TweenFerColor below.
    paint.materials = new[] {new Material {color = new Color(0, 0, 1)}, new Material {color = new Color(1, 1, 1)}};
    set(car.carSprites.AddComponent<TweenFerColor>(), "color", new Color(1, 0, 0));

    var gui = set(ui, "uIPosition", make("gui", ui).transform);
    var left = set(ui, "leftTilt", add<UIDownUp>("left", gui));
    var right = set(ui, "rightTilt", add<UIDownUp>("right", gui));
    var tiltImage = set(ui, "leftTiltImage", image(left));
    set(ui, "rigthTiltImage", image(right));
    // Named go so that the command down go reaches it.
    var goImage = set(ui, "goButtonImage", image(set(ui, "goZone", add<UIDownUp>("go", gui))));
    var healthBar = has("nohealthbar") ? null : add<HealthBarBinding>("healthBar", gui);
    set(ui, "healthBar", option(new HealthBarBindingOption(), healthBar));
    var healthFill = healthBar == null ? null : set(healthBar, "fill", image(healthBar));
    // Built inactive even with noback, which only empties the option, so the state line can still
    // report it.
    var backBinding = make("back", gui, active: false).AddComponent<BackButtonBinding>();
    set(ui, "backButtonOpt", option(new BackButtonBindingOption(), has("noback") ? null : backBinding));
    var back = backBinding.backButton = backBinding.gameObject.AddComponent<BackButton>();
    back.button = back.gameObject.AddComponent<Button>();
    back.buttonPressed.onInvoke += () => Console.WriteLine("[back] pressed");
    back.buttonReleased.onInvoke += () => Console.WriteLine("[back] released");
    // The paused test expects this orange as tilt colour #FF8000FF.
    var world = add<WorldBinding>("world");
    (world.tiltControlsColorsBeingUsed, world.tiltControlsColor) = (true, new Color(1, 0.5f, 0));

    // Left null unless the UI type needs them; the state line adds tank or trains fields only when
    // fireImage or tutorial is set.
    Image fireImage = null, speedFill = null;
    TankCannonBinding cannon = null;
    CarProjectileBinding shot = null;
    Text tutorial = null;
    if (ui is TankPlayUI) {
      fireImage = set(ui, "fireImage", image(set(ui, "fireClick", add<UIClickForwarder>("fire", gui))));
      cannon = add<TankCannonBinding>("cannon", car.carSprites.transform);
      (cannon.cannon, cannon.cannonTargetGraphics) = (cannon.transform, make("target", cannon, active: false));
      (cannon.minRotateBy, cannon.maxRotateBy) = (-10, 30);
      // With noprojectile, the tests expect an error that CarProjectileBinding is not found.
      if (!has("noprojectile")) {
        // The prefab is its own root object, left out when shots are listed.
        shot = add<CarProjectileBinding>("shot", cannon);
        (shot.shotPosition, shot.projectilePrefab, shot.particles) =
          (shot.transform, add<CarProjectile>("projectile"), add<ParticleSystem>("particles"));
        shot.projectilePrefab.gameObject.AddComponent<Rigidbody2D>();
        // Playing it prints [sound] cannon.
        shot.shootingSound = option(new UnityOption<SoundEffect>(), new SoundEffect {name = "cannon"});
        shot.onShootCodeEvent = new CodeEvent();
        shot.onShootCodeEvent.onInvoke += () => Console.WriteLine("[event] shoot");
        (shot.projectileCount, shot.projectileShootingRate, shot.fireCooldown) = (3, 0.1f, 1);
        (shot.fireForce, shot.pushBackForce, shot.inheritCarVelocity) = (20, 2, true);
      }
    }
    if (ui is TankCannonTiltPlayUI) {
      set(ui, "leftCannonTilt", add<UIDownUp>("cannonLeft", gui));
      set(ui, "rightCannonTilt", add<UIDownUp>("cannonRight", gui));
      set(ui, "cannonTiltSpeed", 40f);
    }
    if (ui is TrainsPlayUI) {
      // The Image goes on the binding's object, so GetComponent finds the binding there to hand it
      // that image as its fill.
      speedFill = image(set(ui, "speedometer", add<SpeedometerBinding>("speedometer", gui)));
      set(speedFill.GetComponent<SpeedometerBinding>(), "fill", speedFill);
      // Starts hidden; the state line shows its text only while it is active.
      tutorial = set(ui, "tutorialText", make("tutorial", gui, active: false).AddComponent<Text>());
    }

    // Pausing is set on the static state before Init is built.
    if (has("paused")) PlayScreen.pauseState.value = PauseState.PAUSED;
    // The banner and hp commands change these; from 3, hp 1 gives a health fill of 0.33 in the
    // tests.
    var moveGUIUp = new RxRef<bool>(false);
    var hp = new RxRef<uint>(3);
    var parameters = new StandardPlayUI.StandardPlayUIConstructorParams(
      world, moveGUIUp, has("nohp") ? Option<IRxVal<uint>>.None : F.some<IRxVal<uint>>(hp),
      car, new UnityOptionGraphicStyle(), add<PausePanelBinding>("pausePanel")
    );
    // Matched by runtime type, with the cannon case ahead of the tank case; trains takes its level
    // from the second argument, or 1 when that is missing or not a number.
    StandardPlayUI.Init init = ui switch {
      TankCannonTiltPlayUI cannonUI => new TankCannonTiltPlayUI.Init(cannonUI, parameters),
      TankPlayUI tankUI => new TankPlayUI.Init(tankUI, parameters),
      TrainsPlayUI trainsUI => new TrainsPlayUI.Init(trainsUI, parameters,
        new LevelNumber(int.TryParse(args.ElementAtOrDefault(1), out var level) ? level : 1)),
      _ => new StandardPlayUI.Init(ui, parameters)
    };

    // Reads commands until standard input ends.
    for (string line; (line = Console.ReadLine()) != null;) {
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      // Any second word but on means off; a missing second word throws.
      bool on() => words[1] == "on";
      switch (words.FirstOrDefault()) {
        case "down": case "up":
          // First throws when no UIDownUp has that name.
          var pointer = UnityEngine.Object.FindObjectsOfType<UIDownUp>().First(p => p.name == words[1]);
          (words[0] == "down" ? pointer.onDown : pointer.onUp).push(F.unit);
          break;
        case "hold": case "release":
          // The second word names a PlayerActions field, such as b or left.
          var action = typeof(PlayerActions).GetField(words[1]).GetValue(InputController.playerActions);
          ((PlayerAction) action).IsPressed = words[0] == "hold";
          break;
        // Any other word releases every held key.
        case "key": if (words[1] == "up") Input.held.Add(KeyCode.UpArrow); else Input.held.Clear(); break;
        // Each frame is 1/60 s; frames 0 runs none but still prints the state.
        case "frames": for (var i = int.Parse(words[1]); i > 0; i--) PlayerLoop.frame(1 / 60f); break;
        case "banner": moveGUIUp.value = on(); break;
        case "hp": hp.value = uint.Parse(words[1]); break;
        case "sound": Settings.soundsEnabled.value = on(); break;
        case "controls": init.setCarControlsActive(on()); break;
        case "velocity": car.body.velocity = new Vector2(float.Parse(words[1]), float.Parse(words[2])); break;
        case "dispose":
          // DeclaredOnly finds Dispose only on the Init's own class, not on a base class; if there
          // is none, nothing is called.
          init.GetType().GetMethod("Dispose", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            ?.Invoke(init, null);
          break;
        default:
          Console.WriteLine($"unknown command: {line}");
          // Skips the state line.
          continue;
      }

      var state = $"input {init.carInput.driveMode} {init.carInput.tilt} | gui {gui.localPosition.y}" +
        $" | tilt colour {tiltImage.color} | go {(goImage.enabled ? "shown" : "hidden")}" +
        $" | tilt zones {shown(left)} | back {shown(backBinding)}" +
        $" | health {(healthBar == null ? "none" : $"{shown(healthBar)} {healthFill.fillAmount:F2}")}" +
        $" | velocity {car.body.velocity} | paint {string.Join(" ", paint.materials.Select(m => m.color))}";
      // The prefab is a CarProjectile too, hence the filter.
      if (fireImage != null)
        state += $" | fire {fireImage.fillAmount:F2} | cannon {cannon.transform.localRotation.eulerAngles.z:F2} | shots" +
          string.Concat(UnityEngine.Object.FindObjectsOfType<CarProjectile>()
            .Where(p => p != shot.projectilePrefab).Select(p => $" {p.body.velocity}"));
      if (tutorial != null)
        state += $" | speedometer {speedFill.fillAmount:F2} | tutorial {(tutorial.gameObject.activeSelf ? tutorial.text : "hidden")}";
      Console.WriteLine(state);
    }
    return 0;
  }
}
