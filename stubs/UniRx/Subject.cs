// Stand-in for UniRx's Subject, ReactiveProperty and the serializable property kinds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public struct Unit { }

    public class Subject<T> : IObservable<T>
    {
        List<IObserver<T>> observers;

        public void OnNext(T value)
        {
            if (observers == null) return;
            foreach (var o in observers.ToArray()) o.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            (observers ??= new List<IObserver<T>>()).Add(observer);
            return new Disposer(() => observers.Remove(observer));
        }
    }

    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        Subject<T> changed;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changed?.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return (changed ??= new Subject<T>()).Subscribe(observer);
        }
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float> { }

    internal class Disposer : IDisposable
    {
        Action action;

        public Disposer(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            var a = action;
            action = null;
            a?.Invoke();
        }
    }
}
