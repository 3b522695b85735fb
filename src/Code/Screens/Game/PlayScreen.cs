/*
 * Shared play screen state: a global reactive pause state that starts as running, and an immutable
 * pair of drive mode and tilt for a car.
 */
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Screens.Game {
  public static class PlayScreen {
    public static readonly RxRef<PauseState> pauseState = new RxRef<PauseState>(PauseState.RUNNING);

    public struct CarInput {
      public readonly DriveMode driveMode;
      public readonly float tilt;

      public CarInput(DriveMode driveMode, float tilt) {
        this.driveMode = driveMode;
        this.tilt = tilt;
      }
    }
  }
}
