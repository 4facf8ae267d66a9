// Stand-in for Xamarin.Forms: Binding, BindingBase, IValueConverter and the expression that keeps target and source in step.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public Binding() { }
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }
        public string Path { get; set; }
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        internal string[] Parts()
        {
            var p = (Path ?? "").Trim();
            if (p == "" || p == ".") return new string[0];
            // A step such as Items[0] stays one literal name here, and Prop skips indexed
            // properties, so no property matches and the binding falls back. Xamarin.Forms reads
            // indexer steps in a binding path.
            return p.Split('.').Select(x => x.Trim()).Where(x => x != "").ToArray();
        }

        // Reads the path once from a source object (used for Picker.ItemDisplayBinding and similar).
        internal object Evaluate(object source, Type targetType)
        {
            object v = Source ?? source;
            foreach (var part in Parts())
            {
                if (v == null) break;
                v = BindingExpression.Read(v, part, out _);
            }
            if (Converter != null) v = Converter.Convert(v, targetType, ConverterParameter, CultureInfo.CurrentUICulture);
            if (v != null && !string.IsNullOrEmpty(StringFormat)) v = string.Format(StringFormat, v);
            return v;
        }
    }

    internal sealed class BindingExpression
    {
        static readonly ConcurrentDictionary<(Type, string), PropertyInfo> props = new ConcurrentDictionary<(Type, string), PropertyInfo>();
        readonly BindableObject target;
        public readonly BindableProperty Property;
        public readonly Binding Binding;
        readonly Action<object> write;
        readonly string[] parts;
        readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> subs = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        object source;
        bool detached, wrote;
        public bool Applying;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding, Action<object> write)
        {
            this.target = target; Property = property; Binding = binding; this.write = write; parts = binding.Parts();
        }

        public BindingMode Mode => Binding.Mode != BindingMode.Default ? Binding.Mode : Property.DefaultBindingMode;

        public static PropertyInfo Prop(Type t, string name) => props.GetOrAdd((t, name), k =>
        {
            for (var x = k.Item1; x != null; x = x.BaseType)
            {
                var p = x.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(q => q.Name == k.Item2 && q.GetIndexParameters().Length == 0);
                if (p != null) return p;
            }
            return null;
        });

        public static object Read(object o, string name, out bool ok)
        {
            var p = Prop(o.GetType(), name);
            ok = p != null && p.CanRead;
            return ok ? p.GetValue(o) : null;
        }

        public void Apply() => Apply(Binding.Source ?? target.ContextFor(Property));

        public void Apply(object src)
        {
            if (detached) return;
            Unsubscribe();
            source = src;
            if (src == null && Binding.Source == null)
            {
                if (wrote) Write(Binding.FallbackValue ?? Property.DefaultValue);
                return;
            }
            var mode = Mode;
            if (mode == BindingMode.OneWayToSource) { Subscribe(); PushBack(target.GetValue(Property)); return; }
            if (mode != BindingMode.OneTime) Subscribe();
            Refresh();
        }

        void Refresh()
        {
            if (detached) return;
            object v = source;
            bool ok = true;
            foreach (var part in parts)
            {
                if (v == null) { ok = false; break; }
                v = Read(v, part, out ok);
                if (!ok) break;
            }
            if (!ok) { Write(Binding.FallbackValue ?? Property.DefaultValue); return; }
            if (Binding.Converter != null)
                v = Binding.Converter.Convert(v, Property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (v != null && !string.IsNullOrEmpty(Binding.StringFormat) && (Property.ReturnType == typeof(string) || Property.ReturnType == typeof(object)))
                v = string.Format(CultureInfo.CurrentCulture, Binding.StringFormat, v);
            if (v == null && Binding.TargetNullValue != null) v = Binding.TargetNullValue;
            Write(v);
        }

        void Write(object v)
        {
            Applying = true; wrote = true;
            try
            {
                if (v == null && Property.ReturnType.IsValueType && Nullable.GetUnderlyingType(Property.ReturnType) == null) v = Property.DefaultValue;
                write(v);
            }
            finally { Applying = false; }
        }

        void Subscribe()
        {
            object v = source;
            for (int i = 0; i < parts.Length && v != null; i++)
            {
                var name = parts[i];
                if (v is INotifyPropertyChanged npc)
                {
                    PropertyChangedEventHandler h = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) OnSourceChanged();
                    };
                    npc.PropertyChanged += h;
                    subs.Add((npc, h));
                }
                if (i < parts.Length - 1) v = Read(v, name, out _);
            }
        }

        void OnSourceChanged()
        {
            if (detached || Applying) return;
            if (Mode == BindingMode.OneTime || Mode == BindingMode.OneWayToSource) return;
            Unsubscribe();
            Subscribe();
            Refresh();
        }

        void Unsubscribe()
        {
            foreach (var (o, h) in subs) o.PropertyChanged -= h;
            subs.Clear();
        }

        public void PushBack(object value)
        {
            var mode = Mode;
            if (detached || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) || parts.Length == 0) return;
            object o = source;
            for (int i = 0; i < parts.Length - 1 && o != null; i++) o = Read(o, parts[i], out _);
            if (o == null) return;
            var p = Prop(o.GetType(), parts[parts.Length - 1]);
            if (p == null || !p.CanWrite || p.SetMethod == null || !p.SetMethod.IsPublic) return;
            if (Binding.Converter != null) value = Binding.Converter.ConvertBack(value, p.PropertyType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (!Conv.TryTo(value, p.PropertyType, out var c)) return;
            if (Equals(p.GetValue(o), c)) return;
            Applying = true;
            try { p.SetValue(o, c); }
            finally { Applying = false; }
        }

        public void Detach() { detached = true; Unsubscribe(); }
    }

    internal static class Conv
    {
        public static bool TryTo(object value, Type type, out object result)
        {
            result = value;
            if (type == null || type == typeof(object)) return true;
            if (value == null) { if (type.IsValueType && Nullable.GetUnderlyingType(type) == null) result = Activator.CreateInstance(type); return true; }
            if (type.IsInstanceOfType(value)) return true;
            var u = Nullable.GetUnderlyingType(type) ?? type;
            if (u.IsInstanceOfType(value)) return true;
            try
            {
                if (u == typeof(string)) { result = string.Format(CultureInfo.CurrentCulture, "{0}", value); return true; }
                if (u.IsEnum)
                {
                    if (value is string s) { result = Enum.Parse(u, s.Trim(), true); return true; }
                    if (value is IConvertible) { result = Enum.ToObject(u, value); return true; }
                }
                var op = FindImplicit(u, value.GetType());
                if (op != null) { result = op.Invoke(null, new[] { value }); return true; }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(u))
                {
                    if (value is string str && str.Trim() == "" && u != typeof(string)) return false;
                    result = System.Convert.ChangeType(value, u, CultureInfo.InvariantCulture); return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        static MethodInfo FindImplicit(Type to, Type from)
        {
            foreach (var t in new[] { to, from })
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to)
                    {
                        var ps = m.GetParameters();
                        if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
                    }
            return null;
        }
    }
}
