/*
 * A global reactive switch for sounds, on at start.
 */
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  public static class Settings {
    public static readonly RxRef<bool> soundsEnabled = new RxRef<bool>(true);
  }
}
