// Stand-in for the maker's library com.beltelor.LORVARELLib.
using System;
using System.Collections.Generic;
using UnityEngine;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Unit {}

  public record Tpl<P1, P2>(P1 _1, P2 _2);

  public static class F {
    public static readonly Unit unit = new Unit();
    public static Option<A> some<A>(A value) => new Option<A>(value);
  }

  public readonly struct Option<A> {
    public static readonly Option<A> None = new Option<A>();
    public readonly bool isDefined;
    readonly A value;

    public Option(A value) {
      this.value = value;
      isDefined = true;
    }

    public A get => isDefined ? value : throw new InvalidOperationException();

    public IEnumerator<A> GetEnumerator() {
      if (isDefined) yield return value;
    }

    public void match(Action<A> some, Action none) {
      if (isDefined) some(value);
      else none();
    }
  }
}

namespace com.beltelor.LORVARELLib.Extensions {
  public static class Exts {
    public static Option<A> opt<A>(this A value) where A : class => value == null ? Option<A>.None : F.some(value);
    public static Option<A> some<A>(this A value) => F.some(value);
    public static Option<A> get<A>(this IList<A> list, int index) =>
      index >= 0 && index < list.Count ? F.some(list[index]) : Option<A>.None;
  }
}

namespace com.beltelor.LORVARELLib.Reactive {
  public interface IObservable<A> {
    Subscription subscribe(Action<A> onNext);
  }

  public interface IRxVal<A> : IObservable<A> {
    A value { get; }
  }

  public class Subscription : IDisposable {
    readonly Action onUnsubscribe;
    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }
    public void Dispose() => onUnsubscribe();
  }

  public class Subject<A> : IObservable<A> {
    readonly List<Action<A>> observers = new List<Action<A>>();

    public static Subject<A> create() => new Subject<A>();

    public void push(A value) {
      foreach (var observer in observers.ToArray()) observer(value);
    }

    public Subscription subscribe(Action<A> onNext) {
      observers.Add(onNext);
      return new Subscription(() => observers.Remove(onNext));
    }
  }

  public class RxRef<A> : Subject<A>, IRxVal<A> {
    A current;
    public RxRef(A initial) { current = initial; }

    public A value {
      get => current;
      set {
        if (EqualityComparer<A>.Default.Equals(current, value)) return;
        current = value;
        push(value);
      }
    }
  }

  public static class ObservableOps {
    public static IObservable<B> map<A, B>(this IObservable<A> source, Func<A, B> mapper) {
      var mapped = Subject<B>.create();
      source.subscribe(a => mapped.push(mapper(a)));
      return mapped;
    }

    public static IObservable<A> join<A>(this IObservable<A> source, IObservable<A> other) {
      var joined = Subject<A>.create();
      source.subscribe(joined.push);
      other.subscribe(joined.push);
      return joined;
    }

    public static IRxVal<A> toRxVal<A>(this IObservable<A> source, A initial) {
      var rx = new RxRef<A>(initial);
      source.subscribe(a => rx.value = a);
      return rx;
    }
  }

  public static class RxValOps {
    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> first, IRxVal<B> second) {
      var zipped = new RxRef<Tpl<A, B>>(new Tpl<A, B>(first.value, second.value));
      first.subscribe(a => zipped.value = new Tpl<A, B>(a, second.value));
      second.subscribe(b => zipped.value = new Tpl<A, B>(first.value, b));
      return zipped;
    }
  }
}

namespace com.beltelor.LORVARELLib.dispose {
  public class DisposableTracker : IDisposable {
    readonly List<IDisposable> tracked = new List<IDisposable>();

    public void track(IDisposable disposable) => tracked.Add(disposable);

    public void Dispose() {
      foreach (var disposable in tracked) disposable.Dispose();
      tracked.Clear();
    }
  }
}

namespace com.beltelor.LORVARELLib.Unity {
  public static class ObservableUnityOps {
    // Nothing destroys components here.
    public static Subscription subscribeWhileAlive<A>(this Reactive.IObservable<A> source, Component alive, Action<A> onNext) =>
      source.subscribe(onNext);
  }
}

namespace com.beltelor.LORVARELLib.Components {
  // Unity's event system pushes these on pointer down and up.
  public class UIDownUp : MonoBehaviour {
    public readonly Subject<Unit> onDown = Subject<Unit>.create(), onUp = Subject<Unit>.create();
  }

  public class UIClickForwarder : MonoBehaviour {}
}

namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_Update {
    void Update();
  }

  public interface IMB_FixedUpdate {
    void FixedUpdate();
  }
}

namespace com.beltelor.LORVARELLib.Logger {
  public static class Log {
    public static bool isDebug = false, isError = true;
    public static void rdebug(string message) => Console.WriteLine($"[debug] {message}");
    public static void error(string message) => Console.WriteLine($"[error] {message}");
  }
}
