// Stand-in for the maker's library com.beltelor.LORVARELGame; a sound prints its name.
using System;
using com.beltelor.LORVARELLib.Functional;
using InControl;
using UnityEngine;

namespace com.beltelor.LORVARELGame.Components.Controller {
  public static class InputController {
    public static readonly PlayerActions playerActions = new PlayerActions();
  }

  public class PlayerActions {
    public readonly PlayerAction a = new PlayerAction(), b = new PlayerAction(), x = new PlayerAction(),
      zeroKey = new PlayerAction(), left = new PlayerAction(), right = new PlayerAction(),
      leftTrigger = new PlayerAction(), rightTrigger = new PlayerAction();
  }
}

namespace com.beltelor.LORVARELGame.Components.Audio {
  [Serializable]
  public class SoundEffect {
    public string name;
    public void play() => Console.WriteLine($"[sound] {name}");
  }
}

namespace com.beltelor.LORVARELGame.unity_serialization {
  [Serializable]
  public class UnityOption<A> {
    [SerializeField] bool isSome;
    [SerializeField] A _value;

    public bool isDefined => isSome;
    public Option<A> value => isSome ? F.some(_value) : Option<A>.None;
  }
}

namespace com.beltelor.LORVARELGame.unity_serialization.colors {
  [Serializable]
  public class UnityOptionGraphicStyle {}
}
