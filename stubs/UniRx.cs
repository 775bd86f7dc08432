// Stand-in for UniRx's ReactiveProperty, its Subscribe(onNext) and AddTo, handing on to R3. Subscribe
// is reachable without a using, as some callers have none.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public class ReactiveProperty<T> : R3.ReactiveProperty<T>
    {
        public ReactiveProperty() : base() { }

        public ReactiveProperty(T initialValue) : base(initialValue) { }
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the subscription when that component's GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            ObservableDestroyTrigger trigger = gameObjectComponent.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = gameObjectComponent.gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.disposables.Add(disposable);
            return disposable;
        }
    }

    public class ObservableDestroyTrigger : MonoBehaviour
    {
        internal readonly List<IDisposable> disposables = new List<IDisposable>();

        void OnDestroy()
        {
            foreach (IDisposable disposable in disposables) disposable.Dispose();
        }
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
