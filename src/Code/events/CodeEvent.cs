/*
 * A parameterless event; invoke does nothing when no handler is subscribed.
 */
using System;

namespace Code.events {
  public class CodeEvent {
    public event Action onInvoke;

    public void invoke() => onInvoke?.Invoke();
  }
}
