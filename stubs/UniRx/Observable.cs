// Stand-in for UniRx's Observable factories and operators, run on the engine frame (scaled time).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<long> Timer(TimeSpan dueTime) => new Anonymous<long>(o =>
        {
            var left = dueTime.TotalSeconds;
            return Ticker.Add(() =>
            {
                left -= Time.deltaTime;
                if (left > 0) return true;
                o.OnNext(0);
                return false;
            });
        });

        public static IObservable<long> EveryUpdate() => new Anonymous<long>(o =>
        {
            long count = 0;
            return Ticker.Add(() => { o.OnNext(count++); return true; });
        });

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new Observer<T>(onNext));

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            new Anonymous<T>(o => source.Subscribe(new Observer<T>(x => { if (predicate(x)) o.OnNext(x); })));

        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) =>
            new Anonymous<R>(o => source.Subscribe(new Observer<T>(x => o.OnNext(selector(x)))));

        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
        {
            var p = new ReactiveProperty<T>();
            source.Subscribe(x => p.Value = x);
            return p;
        }

        /// <summary>Disposes the subscription once the object is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            Ticker.Add(() =>
            {
                if (gameObject != null) return true;
                disposable.Dispose();
                return false;
            }, true);
            return disposable;
        }

        public static IObservable<UniRx.Unit> OnClickAsObservable(this Button button) => new Anonymous<UniRx.Unit>(o =>
        {
            var live = true;
            button.onClick.AddListener(() => { if (live) o.OnNext(default); });
            return new Disposer(() => live = false);
        });

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) => new Anonymous<bool>(o =>
        {
            var live = true;
            o.OnNext(toggle.isOn);
            toggle.onValueChanged.AddListener(x => { if (live) o.OnNext(x); });
            return new Disposer(() => live = false);
        });
    }

    internal class Anonymous<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;

        public Anonymous(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    internal class Observer<T> : IObserver<T>
    {
        readonly Action<T> next;

        public Observer(Action<T> next)
        {
            this.next = next;
        }

        public void OnNext(T value) => next(value);
        public void OnCompleted() { }
        public void OnError(Exception error) => throw error;
    }

    /// <summary>Steps run once per engine frame until they return false or are disposed; a reset drops them.</summary>
    internal static class Ticker
    {
        static readonly List<Func<bool>> steps = new List<Func<bool>>();

        /// <summary>A first step (a destroy watcher) runs before the others, so it disposes them in the frame after the destroy.</summary>
        public static IDisposable Add(Func<bool> step, bool first = false)
        {
            Host.Frame -= Tick;
            Host.Frame += Tick;
            Host.Resetting -= steps.Clear;
            Host.Resetting += steps.Clear;
            steps.Insert(first ? 0 : steps.Count, step);
            return new Disposer(() => steps.Remove(step));
        }

        static void Tick()
        {
            foreach (var step in steps.ToArray())
            {
                if (!steps.Contains(step)) continue;
                try { if (!step()) steps.Remove(step); }
                catch (Exception e) { Debug.LogException(e); steps.Remove(step); }
            }
        }
    }
}
