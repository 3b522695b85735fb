// Stand-in for InControl's player action: a controller input that is pressed or not.
namespace InControl {
  public class PlayerAction {
    /// <summary>
    /// Settable here, unlike InControl, where IsPressed is read-only.
    /// </summary>
    public bool IsPressed { get; set; }
  }
}
