// Stand-in for UniRx's ReactiveProperty and its Subscribe(onNext), handing on to R3. Subscribe is
// reachable without a using, as some callers have none.
using System;
using UnityEngine;

namespace UniRx
{
    public class ReactiveProperty<T> : R3.ReactiveProperty<T>
    {
        public ReactiveProperty() : base() { }

        public ReactiveProperty(T initialValue) : base(initialValue) { }
    }
}

public static class ObservableExtensions
{
    static ObservableExtensions()
    {
        R3.ObservableSystem.RegisterUnhandledExceptionHandler(e => Debug.LogException(e));
    }

    public static IDisposable Subscribe<T>(this R3.Observable<T> source, Action<T> onNext)
    {
        return R3.ObservableSubscribeExtensions.Subscribe(source, onNext);
    }
}
