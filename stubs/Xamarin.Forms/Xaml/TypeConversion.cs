// Stand-in for Xamarin.Forms (XAML): the type converters that turn XAML attribute strings into property values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    static class TypeConversion
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Named font sizes resolve to these fixed numbers whatever the platform. In Xamarin.Forms
        /// they come from Device.GetNamedSize and differ by platform and element type.
        /// </summary>
        static readonly Dictionary<string, double> NamedSizes = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        { ["Default"] = 14, ["Micro"] = 10, ["Small"] = 14, ["Medium"] = 17, ["Large"] = 22, ["Body"] = 16, ["Header"] = 96,
          ["Title"] = 24, ["Subtitle"] = 16, ["Caption"] = 12 };

        // Converts value (a string from XAML or an object from a markup extension) to type t.
        // ctx resolves type names, bindable properties and x:Name references; may be null.
        public static object Convert(object value, Type t, XamlContext ctx)
        {
            if (t == null || t == typeof(object) || value == null) return value;
            if (t.IsInstanceOfType(value)) return value;
            var u = Nullable.GetUnderlyingType(t);
            if (u != null) t = u;
            if (value is string s) return FromString(s.Trim() == "" && t != typeof(string) ? s.Trim() : s, t, ctx);
            if (value is Color c && typeof(Brush).IsAssignableFrom(t)) return new SolidColorBrush(c);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(t) && !t.IsEnum)
                return System.Convert.ChangeType(value, t, Inv);
            var op = Implicit(value.GetType(), t);
            if (op != null) return op.Invoke(null, new[] { value });
            return value;
        }

        static MethodInfo Implicit(Type from, Type to) =>
            to.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(from.GetMethods(BindingFlags.Public | BindingFlags.Static))
              .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && to.IsAssignableFrom(m.ReturnType)
                  && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

        static object FromString(string s, Type t, XamlContext ctx)
        {
            string v = s.Trim();
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, v.Replace('|', ','), true);
            if (t == typeof(bool)) return bool.Parse(v);
            if (t == typeof(double) || t == typeof(float))
            {
                if (double.TryParse(v, NumberStyles.Float, Inv, out var d)) return System.Convert.ChangeType(d, t, Inv);
                if (NamedSizes.TryGetValue(v, out d)) return System.Convert.ChangeType(d, t, Inv);
            }
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(v, t, Inv);
            if (t == typeof(Type)) return ctx?.ResolveTypeName(v) ?? throw new XamlParseException("Type " + v + " not found");
            if (t == typeof(Uri)) return new Uri(v, UriKind.RelativeOrAbsolute);
            if (t == typeof(TimeSpan)) return TimeSpan.Parse(v, Inv);
            if (t == typeof(Color)) return ToColor(v);
            if (t == typeof(Thickness))
            {
                var n = Numbers(v);
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (t == typeof(CornerRadius))
            {
                var n = Numbers(v);
                return n.Length == 1 ? new CornerRadius(n[0]) : new CornerRadius(n[0], n[1], n[2], n[3]);
            }
            if (t == typeof(GridLength)) return ToGridLength(v);
            if (t == typeof(FlexBasis))
                return v.Equals("Auto", StringComparison.OrdinalIgnoreCase) ? FlexBasis.Auto
                    : v.EndsWith("%") ? new FlexBasis(float.Parse(v.TrimEnd('%'), Inv) / 100f, true) : new FlexBasis(float.Parse(v, Inv));
            if (t == typeof(RowDefinitionCollection))
            {
                var rows = new RowDefinitionCollection();
                foreach (var p in v.Split(',')) rows.Add(new RowDefinition { Height = ToGridLength(p.Trim()) });
                return rows;
            }
            if (t == typeof(ColumnDefinitionCollection))
            {
                var cols = new ColumnDefinitionCollection();
                foreach (var p in v.Split(',')) cols.Add(new ColumnDefinition { Width = ToGridLength(p.Trim()) });
                return cols;
            }
            if (typeof(ImageSource).IsAssignableFrom(t))
                return Uri.TryCreate(v, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https")
                    ? ImageSource.FromUri(uri) : ImageSource.FromFile(v);
            if (typeof(Brush).IsAssignableFrom(t)) return new SolidColorBrush(ToColor(v));
            if (typeof(BindingBase).IsAssignableFrom(t)) return new Binding(v);
            if (typeof(IItemsLayout).IsAssignableFrom(t)) return ToItemsLayout(v);
            var named = StaticMember(t, v);
            if (named != null) return named;
            var parse = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null && t.IsAssignableFrom(parse.ReturnType)) return parse.Invoke(null, new object[] { v });
            var op = Implicit(typeof(string), t);
            if (op != null) return op.Invoke(null, new object[] { s });
            var adder = t.IsAbstract ? null : t.GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsPrimitive);
            if (adder != null && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var coll = Activator.CreateInstance(t);
                foreach (var p in v.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    adder.Invoke(coll, new[] { System.Convert.ChangeType(p, adder.GetParameters()[0].ParameterType, Inv) });
                return coll;
            }
            if (ctx != null && !t.IsValueType && IsName(v))
            {
                var found = ctx.FindName(v);
                if (found == null) throw new ForwardReference(v);
                if (t.IsInstanceOfType(found)) return found;
            }
            throw new XamlParseException($"Cannot convert \"{s}\" to {t.FullName}");
        }

        static bool IsName(string v) => v.Length > 0 && (char.IsLetter(v[0]) || v[0] == '_') && v.All(ch => char.IsLetterOrDigit(ch) || ch == '_');

        static object StaticMember(Type t, string name)
        {
            const BindingFlags F = BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase | BindingFlags.FlattenHierarchy;
            var f = t.GetField(name, F);
            if (f != null && t.IsAssignableFrom(f.FieldType)) return f.GetValue(null);
            var p = t.GetProperty(name, F);
            if (p != null && t.IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0) return p.GetValue(null);
            return null;
        }

        static double[] Numbers(string v) =>
            v.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p, NumberStyles.Float, Inv)).ToArray();

        public static Color ToColor(string v)
        {
            if (v.StartsWith("#"))
            {
                string h = v.Substring(1);
                if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(ch => new string(ch, 2)));
                if (h.Length == 6) h = "FF" + h;
                if (h.Length != 8) throw new XamlParseException("Bad color " + v);
                int x(int i) => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber);
                return Color.FromRgba(x(2), x(4), x(6), x(0));
            }
            var c = StaticMember(typeof(Color), v);
            if (c is Color col) return col;
            throw new XamlParseException("Unknown color " + v);
        }

        static GridLength ToGridLength(string v)
        {
            if (v.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (v.EndsWith("*"))
                return new GridLength(v.Length == 1 ? 1 : double.Parse(v.Substring(0, v.Length - 1), NumberStyles.Float, Inv), GridUnitType.Star);
            return new GridLength(double.Parse(v, NumberStyles.Float, Inv), GridUnitType.Absolute);
        }

        static IItemsLayout ToItemsLayout(string v)
        {
            var p = v.Split(',').Select(x => x.Trim()).ToArray();
            var orientation = p[0].StartsWith("Horizontal", StringComparison.OrdinalIgnoreCase) ? ItemsLayoutOrientation.Horizontal : ItemsLayoutOrientation.Vertical;
            if (p[0].EndsWith("Grid", StringComparison.OrdinalIgnoreCase))
                return new GridItemsLayout(p.Length > 1 ? int.Parse(p[1], Inv) : 1, orientation);
            if (p[0].EndsWith("List", StringComparison.OrdinalIgnoreCase)) return new LinearItemsLayout(orientation);
            throw new XamlParseException("Unknown ItemsLayout " + v);
        }
    }

    sealed class ForwardReference : Exception
    {
        public ForwardReference(string name) : base("x:Reference: no element named " + name) { Name = name; }
        public string Name { get; }
    }
}
