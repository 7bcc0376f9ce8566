// Stand-in for UniRx: only the timer and disposables that ActorController uses, handed on to
// System.Reactive. Unlike UniRx in the engine, the timer fires on a thread-pool thread.
using System;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>
        /// Fires once, with 0, after the delay.
        /// </summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return System.Reactive.Linq.Observable.Timer(dueTime);
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return System.ObservableExtensions.Subscribe(source, onNext);
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }

    public sealed class CompositeDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable mDisposables = new System.Reactive.Disposables.CompositeDisposable();

        internal void Add(IDisposable item)
        {
            mDisposables.Add(item);
        }

        /// <summary>
        /// Disposes what was added, so a pending timer never fires, and keeps the container usable.
        /// </summary>
        public void Clear()
        {
            mDisposables.Clear();
        }
    }
}
