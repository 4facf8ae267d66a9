// Stand-in for Xamarin.Forms: BindableProperty and BindableObject (layered values: default < style < local < trigger).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        public bool IsAttached { get; private set; }
        internal ValidateValueDelegate Validate;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate Creator;

        /// <summary>
        /// Unlike Xamarin.Forms, this stub does not check its arguments: a null propertyName is
        /// accepted, a null returnType fails with a NullReferenceException rather than an
        /// ArgumentNullException, and a non-null defaultValue that is not an instance of returnType
        /// is stored as given instead of causing an ArgumentException.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            return new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue, Creator = defaultValueCreator
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            p.IsAttached = true;
            return p;
        }

        public override string ToString() => DeclaringType?.Name + "." + PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        internal sealed class Slot
        {
            public object Local, Style, Default, Current;
            public bool HasLocal, HasStyle, HasDefault, HasCurrent;
            public List<KeyValuePair<object, object>> Triggers;
            public BindingExpression Binding;
        }

        readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
        internal readonly List<BindingExpression> ContextBindings = new List<BindingExpression>();
        object inheritedContext;

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null,
            propertyChanged: (b, o, n) => b.ApplyBindingContext());

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext { get => GetValue(BindingContextProperty); set => SetValue(BindingContextProperty, value); }

        Slot SlotOf(BindableProperty p, bool create)
        {
            if (!slots.TryGetValue(p, out var s) && create) slots[p] = s = new Slot();
            return s;
        }

        object DefaultOf(BindableProperty p, Slot s)
        {
            if (p == BindingContextProperty) return inheritedContext;
            if (p.Creator == null) return p.DefaultValue;
            s = s ?? SlotOf(p, true);
            if (!s.HasDefault) { s.Default = p.Creator(this); s.HasDefault = true; }
            return s.Default;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            var s = SlotOf(property, false);
            if (s != null && s.HasCurrent) return s.Current;
            return DefaultOf(property, s);
        }

        public bool IsSet(BindableProperty property) { var s = SlotOf(property, false); return s != null && (s.HasLocal || s.HasStyle); }
        internal bool IsSetLocally(BindableProperty property) { var s = SlotOf(property, false); return s != null && s.HasLocal; }

        object Compute(BindableProperty p, Slot s)
        {
            object v;
            if (s.Triggers != null && s.Triggers.Count > 0) v = s.Triggers[s.Triggers.Count - 1].Value;
            else if (s.HasLocal) v = s.Local;
            else if (s.HasStyle) v = s.Style;
            else return DefaultOf(p, s);
            return p.Coerce != null ? p.Coerce(this, v) : v;
        }

        void Update(BindableProperty p, Slot s)
        {
            var old = s.HasCurrent ? s.Current : DefaultOf(p, s);
            var nv = Compute(p, s);
            if (Equals(old, nv)) { s.Current = nv; s.HasCurrent = true; return; }
            p.Changing?.Invoke(this, old, nv);
            OnPropertyChanging(p.PropertyName);
            s.Current = nv; s.HasCurrent = true;
            p.Changed?.Invoke(this, old, nv);
            OnPropertyChanged(p.PropertyName);
        }

        static object Check(BindableProperty p, object value)
        {
            if (value == null || p.ReturnType == typeof(object) || p.ReturnType.IsInstanceOfType(value)) return value;
            if (Conv.TryTo(value, p.ReturnType, out var c)) return c;
            throw new ArgumentException($"Value of type {value.GetType()} is not assignable to {p} ({p.ReturnType})");
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            value = Check(property, value);
            if (property.Validate != null && !property.Validate(this, value)) throw new ArgumentException($"Value is not valid for {property}");
            var s = SlotOf(property, true);
            var b = s.Binding;
            if (b != null && !b.Applying && (b.Mode == BindingMode.OneWay || b.Mode == BindingMode.OneTime)) RemoveBinding(property);
            s.Local = value; s.HasLocal = true;
            if (b != null && !b.Applying) b.PushBack(value); // as Forms does: a two-way source is set before the property's changed callbacks run
            Update(property, s);
        }

        internal void SetValueFromBinding(BindableProperty property, object value)
        {
            if (!Conv.TryTo(value, property.ReturnType, out value)) return;
            if (property.Validate != null && !property.Validate(this, value)) return;
            var s = SlotOf(property, true);
            s.Local = value; s.HasLocal = true;
            Update(property, s);
        }

        public void ClearValue(BindableProperty property)
        {
            var s = SlotOf(property, false);
            if (s == null || !s.HasLocal) return;
            s.HasLocal = false; s.Local = null;
            Update(property, s);
        }

        internal void SetStyleValue(BindableProperty p, object value)
        {
            if (!Conv.TryTo(value, p.ReturnType, out value)) return;
            var s = SlotOf(p, true);
            s.Style = value; s.HasStyle = true;
            Update(p, s);
        }

        internal void ClearStyleValue(BindableProperty p)
        {
            var s = SlotOf(p, false);
            if (s == null || !s.HasStyle) return;
            s.HasStyle = false; s.Style = null;
            Update(p, s);
        }

        internal void SetTriggerValue(BindableProperty p, object owner, object value)
        {
            if (!Conv.TryTo(value, p.ReturnType, out value)) return;
            var s = SlotOf(p, true);
            s.Triggers = s.Triggers ?? new List<KeyValuePair<object, object>>();
            var i = s.Triggers.FindIndex(k => k.Key == owner);
            if (i >= 0) s.Triggers[i] = new KeyValuePair<object, object>(owner, value);
            else s.Triggers.Add(new KeyValuePair<object, object>(owner, value));
            Update(p, s);
        }

        internal void ClearTriggerValue(BindableProperty p, object owner)
        {
            var s = SlotOf(p, false);
            if (s?.Triggers == null || s.Triggers.RemoveAll(k => k.Key == owner) == 0) return;
            Update(p, s);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            RemoveBinding(targetProperty);
            // In this stub a null binding, or any BindingBase other than Binding, such as a
            // TemplateBinding, only drops the existing binding and then returns silently.
            // Xamarin.Forms throws ArgumentNullException for a null binding and applies the other
            // binding kinds.
            if (!(binding is Binding b)) return;
            var s = SlotOf(targetProperty, true);
            var e = new BindingExpression(this, targetProperty, b, v => SetValueFromBinding(targetProperty, v));
            s.Binding = e;
            if (b.Source == null) ContextBindings.Add(e);
            e.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            var s = SlotOf(property, false);
            if (s?.Binding == null) return;
            s.Binding.Detach();
            ContextBindings.Remove(s.Binding);
            s.Binding = null;
        }

        internal BindingBase GetBinding(BindableProperty p) => SlotOf(p, false)?.Binding?.Binding;

        internal object ContextFor(BindableProperty p) => p == BindingContextProperty ? inheritedContext : BindingContext;

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null) return;
            var s = bindable.SlotOf(BindingContextProperty, true);
            if (ReferenceEquals(bindable.inheritedContext, value) && s.HasCurrent) return;
            if (!s.HasCurrent) { s.Current = bindable.Compute(BindingContextProperty, s); s.HasCurrent = true; }
            bindable.inheritedContext = value;
            if (s.Binding != null && s.Binding.Binding.Source == null) { s.Binding.Apply(); return; }
            if (s.HasLocal || s.HasStyle || (s.Triggers?.Count ?? 0) > 0) return;
            bindable.Update(BindingContextProperty, s);
        }

        void ApplyBindingContext()
        {
            foreach (var e in ContextBindings.ToArray())
                if (e.Property != BindingContextProperty) e.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null) =>
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        internal void RaisePropertyChanged(string name) => OnPropertyChanged(name);
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null) =>
            self.SetBinding(targetProperty, new Binding(path, mode, converter, null, stringFormat));
    }
}
