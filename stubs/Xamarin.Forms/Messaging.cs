// Stand-in for Xamarin.Forms: MessagingCenter, DependencyService, Command, Device, Forms init, animations (complete at once).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using StandIn;

namespace Xamarin.Forms
{
    /// <summary>
    /// This interface declares no members here, so the Instance object offers nothing and only the
    /// static methods work. In Xamarin.Forms, IMessagingCenter declares Send, Subscribe and
    /// Unsubscribe.
    /// </summary>
    public interface IMessagingCenter { }

    public class MessagingCenter : IMessagingCenter
    {
        public static IMessagingCenter Instance { get; } = new MessagingCenter();

        sealed class Subscription
        {
            public WeakReference Subscriber;
            public string Message;
            public Type Sender, Args;
            public object Source;
            public Delegate Strong;
            public MethodInfo Method;
            public bool Static;
        }

        static readonly object gate = new object();
        static readonly List<Subscription> subs = new List<Subscription>();

        static void Add(object subscriber, string message, Type sender, Type args, Delegate callback, object source)
        {
            // A null message is accepted here and stored as a subscription to the null message,
            // whereas Xamarin.Forms throws ArgumentNullException for a null message.
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            var s = new Subscription { Subscriber = new WeakReference(subscriber), Message = message, Sender = sender, Args = args, Source = source };
            // The callback is kept weakly when it is a method of the subscriber itself (as Xamarin.Forms does), strongly otherwise.
            if (callback.Target == subscriber) s.Method = callback.Method;
            else if (callback.Target == null) { s.Method = callback.Method; s.Static = true; }
            else s.Strong = callback;
            lock (gate) subs.Add(s);
        }

        static void Deliver(string message, Type sender, Type args, object senderObj, object[] callArgs)
        {
            List<Subscription> targets;
            lock (gate)
            {
                subs.RemoveAll(x => !x.Subscriber.IsAlive);
                targets = subs.Where(x => x.Message == message && x.Args == args && x.Sender.IsAssignableFrom(sender)
                    && (x.Source == null || ReferenceEquals(x.Source, senderObj))).ToList();
            }
            foreach (var s in targets)
            {
                lock (gate) if (!subs.Contains(s)) continue;
                var target = s.Subscriber.Target;
                if (target == null) continue;
                try
                {
                    if (s.Strong != null) s.Strong.DynamicInvoke(callArgs);
                    else s.Method.Invoke(s.Static ? null : target, callArgs);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static void Remove(object subscriber, string message, Type sender, Type args)
        {
            lock (gate) subs.RemoveAll(x => !x.Subscriber.IsAlive || (ReferenceEquals(x.Subscriber.Target, subscriber) && x.Message == message && x.Sender == sender && x.Args == args));
        }

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class =>
            Deliver(message, typeof(TSender), typeof(TArgs), sender, new object[] { sender, args });
        public static void Send<TSender>(TSender sender, string message) where TSender : class =>
            Deliver(message, typeof(TSender), null, sender, new object[] { sender });
        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class =>
            Add(subscriber, message, typeof(TSender), typeof(TArgs), callback, source);
        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class =>
            Add(subscriber, message, typeof(TSender), null, callback, source);
        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));
        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    public static class DependencyService
    {
        static readonly object gate = new object();
        static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        static readonly List<Type> implementors = new List<Type>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        static void Scan()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (scanned.Contains(a)) continue;
                scanned.Add(a);
                if (a.IsDynamic) continue;
                try { foreach (var d in a.GetCustomAttributes<DependencyAttribute>()) if (!implementors.Contains(d.Implementor)) implementors.Add(d.Implementor); }
                catch (Exception) { }
            }
        }

        static bool Concrete(Type t) => t != null && !t.IsInterface && !t.IsAbstract;

        static Type FindImplementor(Type t)
        {
            if (registered.TryGetValue(t, out var impl) && Concrete(impl)) return impl;
            var found = implementors.FirstOrDefault(t.IsAssignableFrom);
            if (found == null) { Scan(); found = implementors.FirstOrDefault(t.IsAssignableFrom); }
            return found;
        }

        static T Fetch<T>(DependencyFetchTarget target, bool create) where T : class
        {
            lock (gate)
            {
                if (scanned.Count == 0) Scan();
                var t = typeof(T);
                if (target == DependencyFetchTarget.GlobalInstance && instances.TryGetValue(t, out var inst)) return (T)inst;
                var impl = FindImplementor(t) ?? (create && Concrete(t) ? t : null);
                if (impl == null) return null;
                var o = (T)Activator.CreateInstance(impl, true);
                if (target == DependencyFetchTarget.GlobalInstance) instances[t] = o;
                return o;
            }
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class => Fetch<T>(fetchTarget, false);
        public static T Resolve<T>(DependencyFetchTarget fallbackFetchTarget = DependencyFetchTarget.GlobalInstance) where T : class => Fetch<T>(fallbackFetchTarget, true);

        public static void Register<T>() where T : class { lock (gate) registered[typeof(T)] = typeof(T); }
        public static void Register<T, TImpl>() where T : class where TImpl : class, T { lock (gate) { registered[typeof(T)] = typeof(TImpl); instances.Remove(typeof(T)); } }
        public static void RegisterSingleton<T>(T instance) where T : class { lock (gate) { registered[typeof(T)] = instance.GetType(); instances[typeof(T)] = instance; } }
    }

    public class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;
        public Command(Action<object> execute) { this.execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute) : this(Wrap(execute)) { }
        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { this.canExecute = canExecute; }
        public Command(Action execute, Func<bool> canExecute) : this(Wrap(execute)) { if (canExecute != null) this.canExecute = o => canExecute(); }
        static Action<object> Wrap(Action a) { if (a == null) throw new ArgumentNullException("execute"); return o => a(); }
        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);
        public void Execute(object parameter) => execute(parameter);
        public event EventHandler CanExecuteChanged;
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : Command
    {
        static bool Valid(object o) => o is T || (o == null && (!typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null));
        static Action<object> Wrap(Action<T> a) { if (a == null) throw new ArgumentNullException("execute"); return o => { if (Valid(o)) a((T)o); }; }
        public Command(Action<T> execute) : base(Wrap(execute), Valid) { }
        public Command(Action<T> execute, Func<T, bool> canExecute) : base(Wrap(execute), o => Valid(o) && (canExecute == null || canExecute((T)o))) { }
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";
        /// <summary>
        /// The platform is fixed to Android here, so Device.RuntimePlatform == Device.iOS checks
        /// are false on every run. Xamarin.Forms reports the platform the app actually runs on.
        /// </summary>
        public static string RuntimePlatform => Android;
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;
        public static IReadOnlyList<string> Flags { get; internal set; } = new List<string>();
        public static bool IsInvokeRequired => Phone.Main != null && !Phone.Main.IsCurrent;
        public static void BeginInvokeOnMainThread(Action action) => Phone.Run(action);
        public static Task InvokeOnMainThreadAsync(Action action) => Phone.RunAsync(() => { action(); return Task.CompletedTask; });
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => Phone.RunAsync(funcTask);

        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            var busy = 0;
            timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref busy, 1) == 1) return;
                Phone.Run(() =>
                {
                    bool again;
                    try { again = callback(); } finally { Interlocked.Exchange(ref busy, 0); }
                    if (!again) { lock (timers) timers.Remove(timer); timer.Dispose(); }
                });
            }, null, Timeout.InfiniteTimeSpan, interval);
            lock (timers) timers.Add(timer);
            timer.Change(interval, interval);
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Init only records that it was called and ignores both arguments, whereas Xamarin.Forms
        /// sets up its Android platform services here.
        /// </summary>
        public static void Init(object activity, object bundle) { IsInitialized = true; }
        /// <summary>
        /// Flags are merged with earlier calls without duplicates, and a call after Init is still
        /// accepted, whereas Xamarin.Forms throws InvalidOperationException when SetFlags comes
        /// after Init.
        /// </summary>
        public static void SetFlags(params string[] flags) { Device.Flags = Device.Flags.Concat(flags).Distinct().ToList(); }
    }

    public static class FormsMaterial
    {
        /// <summary>
        /// The empty body sets nothing up, whereas Xamarin.Forms registers its Material renderers
        /// here.
        /// </summary>
        public static void Init(object activity, object bundle) { }
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// Every animation extension sets the final value at once, ignores length and easing, and
        /// returns true. In Xamarin.Forms the value changes over length milliseconds, and the
        /// task's true result means the animation was canceled. CancelAnimations below does
        /// nothing, because nothing is ever left running.
        /// </summary>
        static Task<bool> Done(Action set) { set(); return Task.FromResult(true); }
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null) => Done(() => view.Opacity = opacity);
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null) => Done(() => view.Scale = scale);
        public static Task<bool> RelScaleTo(this VisualElement view, double dscale, uint length = 250, Easing easing = null) => Done(() => view.Scale += dscale);
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null) =>
            Done(() => { view.TranslationX = x; view.TranslationY = y; });
        public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) => Done(() => view.Rotation = rotation);
        public static Task<bool> RelRotateTo(this VisualElement view, double drotation, uint length = 250, Easing easing = null) => Done(() => view.Rotation += drotation);
        public static Task<bool> RotateXTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) => Done(() => view.RotationX = rotation);
        public static Task<bool> RotateYTo(this VisualElement view, double rotation, uint length = 250, Easing easing = null) => Done(() => view.RotationY = rotation);
        public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null) => Done(() => view.Layout(bounds));
        public static void CancelAnimations(this VisualElement view) { }
    }

    public class Animation
    {
        readonly Action<double> callback;
        readonly double start, end;
        readonly Action finished;
        readonly List<Animation> children = new List<Animation>();
        public Animation() { }
        public Animation(Action<double> callback, double start = 0.0, double end = 1.0, Easing easing = null, Action finished = null)
        {
            this.callback = callback; this.start = start; this.end = end; this.finished = finished;
        }
        public void Add(double beginAt, double finishAt, Animation animation) => children.Add(animation);
        public Animation Insert(double beginAt, double finishAt, Animation animation) { children.Add(animation); return this; }
        public Animation WithConcurrent(Animation animation, double beginAt = 0.0, double finishAt = 1.0) { children.Add(animation); return this; }

        void Finish()
        {
            callback?.Invoke(end);
            foreach (var c in children) c.Finish();
            finished?.Invoke();
        }

        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            // Commit runs the whole tree at once: each callback gets only its end value, children
            // ignore beginAt and finishAt, and rate, length, easing and repeat are ignored.
            // Xamarin.Forms instead steps through eased values over length milliseconds and may
            // repeat.
            Finish();
            finished?.Invoke(end, false);
        }
    }

    public static class AnimationExtensions
    {
        public static bool AbortAnimation(this IAnimatable self, string handle) => false;
        public static bool AnimationIsRunning(this IAnimatable self, string handle) => false;
        public static void Animate(this IAnimatable self, string name, Action<double> callback, double start, double end, uint rate = 16, uint length = 250,
            Easing easing = null, Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            // The callback gets only the end value, once, whereas Xamarin.Forms calls it with
            // eased values from start to end over the given length.
            callback(end);
            finished?.Invoke(end, false);
        }
    }
}
