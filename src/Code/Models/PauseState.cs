/*
 * The two states of play: running or paused. PlayScreen.pauseState holds the current one.
 */
namespace Assets.Code.Models {
  public enum PauseState { RUNNING, PAUSED }
}
