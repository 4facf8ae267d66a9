// Stand-in for Xamarin.Forms: ResourceDictionary, Style/Setter, triggers, behaviors, effects, visual states (stored), data templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> inner = new Dictionary<string, object>();
        readonly ObservableCollection<ResourceDictionary> merged = new ObservableCollection<ResourceDictionary>();
        internal event Action Changed;

        public ResourceDictionary()
        {
            merged.CollectionChanged += (s, e) =>
            {
                foreach (var d in e.NewItems?.OfType<ResourceDictionary>() ?? Enumerable.Empty<ResourceDictionary>()) d.Changed += Raise;
                Raise();
            };
        }

        void Raise() => Changed?.Invoke();
        public ICollection<ResourceDictionary> MergedDictionaries => merged;

        public void Add(string key, object value) { inner.Add(key, value); Raise(); }
        public void Add(Style implicitStyle) => Add(implicitStyle.TargetType.FullName, implicitStyle);
        public void Add(ResourceDictionary mergedResourceDictionary) => merged.Add(mergedResourceDictionary);

        public bool TryGetValue(string key, out object value)
        {
            if (inner.TryGetValue(key, out value)) return true;
            for (int i = merged.Count - 1; i >= 0; i--) if (merged[i].TryGetValue(key, out value)) return true;
            return false;
        }

        public object this[string key]
        {
            get
            {
                if (TryGetValue(key, out var v)) return v;
                throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            }
            set { inner[key] = value; Raise(); }
        }

        public bool ContainsKey(string key) => inner.ContainsKey(key);
        public bool Remove(string key) { var r = inner.Remove(key); if (r) Raise(); return r; }
        public ICollection<string> Keys => inner.Keys;
        public ICollection<object> Values => inner.Values;
        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        public void Clear() { inner.Clear(); Raise(); }
        public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ContentProperty("Value")]
    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }
    }

    // Applies setters to one target in the style layer (owner == null) or in a trigger layer (owner = the trigger's state).
    internal sealed class AppliedSetters
    {
        readonly List<BindingExpression> exprs = new List<BindingExpression>();
        readonly List<BindableProperty> props = new List<BindableProperty>();

        public void Apply(IEnumerable<Setter> setters, BindableObject target, object owner)
        {
            foreach (var s in setters.ToArray())
            {
                var p = s.Property;
                // A setter with a TargetName is skipped in this stub; Xamarin.Forms looks that
                // name up from the target and applies the value to the named element.
                if (p == null || s.TargetName != null) continue;
                props.Add(p);
                Action<object> w = owner == null ? (Action<object>)(v => target.SetStyleValue(p, v)) : v => target.SetTriggerValue(p, owner, v);
                if (s.Value is Binding b && !typeof(BindingBase).IsAssignableFrom(p.ReturnType))
                {
                    var e = new BindingExpression(target, p, b, w);
                    exprs.Add(e);
                    if (b.Source == null) target.ContextBindings.Add(e);
                    e.Apply();
                }
                else w(s.Value);
            }
        }

        public void Unapply(BindableObject target, object owner)
        {
            foreach (var e in exprs) { e.Detach(); target.ContextBindings.Remove(e); }
            exprs.Clear();
            foreach (var p in props) if (owner == null) target.ClearStyleValue(p); else target.ClearTriggerValue(p, owner);
            props.Clear();
        }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        readonly ConditionalWeakTable<BindableObject, AppliedSetters> applied = new ConditionalWeakTable<BindableObject, AppliedSetters>();
        public Style(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();
        public IList<Behavior> Behaviors { get; } = new List<Behavior>();
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }

        /// <summary>
        /// Apply and Unapply here follow only the BasedOn chain; BaseResourceKey is never looked
        /// up, while Xamarin.Forms resolves it as a dynamic resource to find the base style.
        /// </summary>
        IEnumerable<Style> Chain() { var l = new List<Style>(); for (var s = this; s != null; s = s.BasedOn) l.Insert(0, s); return l; }

        internal void Apply(VisualElement target)
        {
            var a = applied.GetValue(target, _ => new AppliedSetters());
            foreach (var s in Chain()) a.Apply(s.Setters, target, null);
            foreach (var s in Chain()) { foreach (var t in s.Triggers) t.AttachTo(target); foreach (var b in s.Behaviors) b.AttachTo(target); }
        }

        internal void Unapply(VisualElement target)
        {
            foreach (var s in Chain()) { foreach (var t in s.Triggers) t.DetachFrom(target); foreach (var b in s.Behaviors) b.DetachFrom(target); }
            if (applied.TryGetValue(target, out var a)) { a.Unapply(target, null); applied.Remove(target); }
        }
    }

    public abstract class TriggerBase : BindableObject
    {
        internal TriggerBase(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public IList<TriggerAction> EnterActions { get; } = new List<TriggerAction>();
        public IList<TriggerAction> ExitActions { get; } = new List<TriggerAction>();
        /// <summary>
        /// IsSealed is never set to true in this stub; Xamarin.Forms seals a trigger once it is
        /// attached, and changing a sealed trigger's setters then throws.
        /// </summary>
        public bool IsSealed { get; protected set; }

        internal sealed class State { public BindableObject Target; public bool Active; public readonly AppliedSetters Setters = new AppliedSetters(); public Action Detach; }
        readonly ConditionalWeakTable<BindableObject, State> states = new ConditionalWeakTable<BindableObject, State>();

        internal void AttachTo(BindableObject target)
        {
            if (states.TryGetValue(target, out _)) return;
            var st = new State { Target = target };
            states.Add(target, st);
            Watch(st);
        }

        internal void DetachFrom(BindableObject target)
        {
            if (!states.TryGetValue(target, out var st)) return;
            st.Detach?.Invoke();
            Set(st, false);
            states.Remove(target);
        }

        internal abstract void Watch(State st);

        internal void Set(State st, bool active)
        {
            if (st.Active == active) return;
            st.Active = active;
            if (active)
            {
                st.Setters.Apply(Setters, st.Target, st);
                foreach (var a in EnterActions) a.Invoke(st.Target);
            }
            else
            {
                st.Setters.Unapply(st.Target, st);
                foreach (var a in ExitActions) a.Invoke(st.Target);
            }
        }

        internal static bool Matches(object bound, object expected)
        {
            if (Equals(bound, expected)) return true;
            if (bound == null || expected == null) return false;
            if (expected is string s && Conv.TryTo(s, bound.GetType(), out var c) && Equals(c, bound)) return true;
            return string.Equals(bound.ToString(), expected.ToString(), StringComparison.Ordinal);
        }
    }

    public abstract class TriggerAction
    {
        protected TriggerAction(Type associatedType) { AssociatedType = associatedType; }
        public Type AssociatedType { get; }
        protected abstract void Invoke(object sender);
        internal void Invoke(BindableObject sender) => Invoke((object)sender);
    }

    public abstract class TriggerAction<T> : TriggerAction where T : BindableObject
    {
        protected TriggerAction() : base(typeof(T)) { }
        protected override void Invoke(object sender) => Invoke((T)sender);
        protected abstract void Invoke(T sender);
    }

    [ContentProperty("Setters")]
    public sealed class DataTrigger : TriggerBase
    {
        static readonly BindableProperty WatchProperty = BindableProperty.Create("DataTriggerValue", typeof(object), typeof(DataTrigger));
        public DataTrigger(Type targetType) : base(targetType) { }
        public BindingBase Binding { get; set; }
        public object Value { get; set; }

        internal override void Watch(State st)
        {
            if (!(Binding is Binding b)) return;
            var e = new BindingExpression(st.Target, WatchProperty, b, v => Set(st, Matches(v, Value)));
            if (b.Source == null) st.Target.ContextBindings.Add(e);
            st.Detach = () => { e.Detach(); st.Target.ContextBindings.Remove(e); };
            e.Apply();
        }
    }

    [ContentProperty("Setters")]
    public sealed class Trigger : TriggerBase
    {
        public Trigger(Type targetType) : base(targetType) { }
        public BindableProperty Property { get; set; }
        public object Value { get; set; }

        internal override void Watch(State st)
        {
            if (Property == null) return;
            System.ComponentModel.PropertyChangedEventHandler h = (s, e) =>
            {
                if (e.PropertyName == Property.PropertyName) Set(st, Matches(st.Target.GetValue(Property), Value));
            };
            st.Target.PropertyChanged += h;
            st.Detach = () => st.Target.PropertyChanged -= h;
            Set(st, Matches(st.Target.GetValue(Property), Value));
        }
    }

    public abstract class Behavior : BindableObject
    {
        internal Behavior(Type associatedType) { AssociatedType = associatedType; }
        protected Type AssociatedType { get; }
        /// <summary>
        /// No type check is made here, so a target of the wrong type fails in the Behavior&lt;T&gt;
        /// cast with InvalidCastException; Xamarin.Forms checks AssociatedType first and throws
        /// InvalidOperationException.
        /// </summary>
        internal void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);
        internal void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }
        protected override void OnAttachedTo(BindableObject bindable) { base.OnAttachedTo(bindable); OnAttachedTo((T)bindable); }
        protected override void OnDetachingFrom(BindableObject bindable) { OnDetachingFrom((T)bindable); base.OnDetachingFrom(bindable); }
        protected virtual void OnAttachedTo(T bindable) { }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    public class Effect
    {
        internal Effect() { }
        public Element Element { get; internal set; }
        public string ResolveId { get; internal set; }
        public bool IsAttached => Element != null;
    }

    public class RoutingEffect : Effect
    {
        protected RoutingEffect(string effectId) { ResolveId = effectId; }
    }

    public static class VisualStateManager
    {
        public class CommonStates { public const string Normal = "Normal"; public const string Disabled = "Disabled"; public const string Focused = "Focused"; public const string Selected = "Selected"; }

        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList),
            typeof(VisualElement), null, defaultValueCreator: b => new VisualStateGroupList());
        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement) => (IList<VisualStateGroup>)visualElement.GetValue(VisualStateGroupsProperty);
        public static void SetVisualStateGroups(VisualElement visualElement, VisualStateGroupList value) => visualElement.SetValue(VisualStateGroupsProperty, value);
        /// <summary>
        /// This stub only records the matching state as each group's CurrentState and applies none
        /// of its setters; Xamarin.Forms clears the previous state's setters and applies the new
        /// state's setters to the element.
        /// </summary>
        public static bool GoToState(VisualElement visualElement, string name)
        {
            var found = false;
            foreach (var g in GetVisualStateGroups(visualElement))
            {
                var s = g.States.FirstOrDefault(x => x.Name == name);
                if (s != null) { g.CurrentState = s; found = true; }
            }
            return found;
        }
        public static bool HasVisualStateGroups(VisualElement element) => GetVisualStateGroups(element).Count > 0;
    }

    public class VisualStateGroupList : Collection<VisualStateGroup> { }

    [ContentProperty("States")]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    [ContentProperty("Setters")]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public class DataTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Type type) { LoadTemplate = () => Activator.CreateInstance(type); }
        public DataTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate; }
        public Func<object> LoadTemplate { get; set; }
        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();
        public void SetBinding(BindableProperty property, BindingBase binding) => Bindings[property] = binding;
        public void SetValue(BindableProperty property, object value) => Values[property] = value;

        public object CreateContent()
        {
            var o = LoadTemplate?.Invoke();
            if (o is BindableObject b)
            {
                foreach (var kv in Values) b.SetValue(kv.Key, kv.Value);
                foreach (var kv in Bindings) b.SetBinding(kv.Key, kv.Value);
            }
            return o;
        }
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            // A selector that returns another selector is followed here until a plain template
            // comes back; Xamarin.Forms throws NotSupportedException in that case.
            var t = OnSelectTemplate(item, container);
            while (t is DataTemplateSelector s) t = s.OnSelectTemplate(item, container);
            return t;
        }
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }
}
