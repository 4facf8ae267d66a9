// Stand-in for Xamarin.Forms (XAML): the markup extensions ({Binding}, {StaticResource}, x:Reference, ...) and their parser.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Xamarin.Forms.Xaml
{
    [ContentProperty("Path")]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = ".";
        public BindingMode Mode { get; set; } = BindingMode.Default;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var b = new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source);
            if (FallbackValue != null) b.FallbackValue = FallbackValue;
            if (TargetNullValue != null) b.TargetNullValue = TargetNullValue;
            return b;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty("Key")]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider is XamlServiceProvider sp) return sp.Context.FindResource(Key);
            var target = (serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetObject as Element;
            if (Internals.ResourceLookup.TryGet(target, Key, out var value)) return value;
            throw new XamlParseException($"StaticResource not found for key {Key}");
        }
    }

    [ContentProperty("Name")]
    public sealed class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) =>
            (serviceProvider as XamlServiceProvider)?.Context.FindName(Name) ?? throw new ForwardReference(Name);
    }

    [ContentProperty("TypeName")]
    public sealed class TypeExtension : IMarkupExtension<Type>
    {
        public string TypeName { get; set; }

        public Type ProvideValue(IServiceProvider serviceProvider) =>
            (serviceProvider as XamlServiceProvider)?.Context.ResolveTypeName(TypeName) ?? throw new XamlParseException("x:Type: type not found " + TypeName);

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public sealed class NullExtension : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider) => null;
    }

    [ContentProperty("Member")]
    public sealed class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A Member with no dot gives -1 here, so the Substring call below throws
            // ArgumentOutOfRangeException; Xamarin.Forms throws XamlParseException that gives the
            // x:Static syntax instead.
            int dot = Member.LastIndexOf('.');
            var type = (serviceProvider as XamlServiceProvider)?.Context.ResolveTypeName(Member.Substring(0, dot))
                ?? throw new XamlParseException("x:Static: type not found " + Member);
            string name = Member.Substring(dot + 1);
            const System.Reflection.BindingFlags F = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy;
            var f = type.GetField(name, F);
            if (f != null) return f.GetValue(null);
            var p = type.GetProperty(name, F);
            if (p != null) return p.GetValue(null);
            throw new XamlParseException("x:Static: member not found " + Member);
        }
    }

    // Android is the platform here: Android, else Default; nothing given means the property is left alone.
    [ContentProperty("Default")]
    public sealed class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object iOS { get; set; }
        public object UWP { get; set; }
        public object macOS { get; set; }
        public object WPF { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) => Android ?? Default ?? XamlLoader.Skip;
    }

    // The device is a phone: Phone, else Default.
    [ContentProperty("Default")]
    public sealed class OnIdiomExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Phone { get; set; }
        public object Tablet { get; set; }
        public object Desktop { get; set; }
        public object TV { get; set; }
        public object Watch { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider) => Phone ?? Default ?? XamlLoader.Skip;
    }

    public sealed class FontImageExtension : IMarkupExtension<ImageSource>
    {
        public string FontFamily { get; set; }
        public string Glyph { get; set; }
        public Color Color { get; set; } = Color.Default;
        public double Size { get; set; } = 30;

        public ImageSource ProvideValue(IServiceProvider serviceProvider) =>
            new FontImageSource { FontFamily = FontFamily, Glyph = Glyph, Color = Color, Size = Size };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    sealed class XamlServiceProvider : IServiceProvider, IProvideValueTarget, IRootObjectProvider
    {
        public XamlServiceProvider(XamlContext context, object target, object property)
        {
            Context = context; TargetObject = target; TargetProperty = property;
        }

        public XamlContext Context { get; }
        public object TargetObject { get; }
        public object TargetProperty { get; }
        public object RootObject => Context.Root;

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }

    // Parses "{Name positional, Prop=value, Prop={Nested ...}, Prop='quoted, text'}".
    static class MarkupParser
    {
        public static bool IsMarkup(string s) => s != null && s.StartsWith("{") && !s.StartsWith("{}");

        public static (string Name, List<(string Key, string Value, bool Quoted)> Args) Parse(string s)
        {
            s = s.Trim();
            if (!s.EndsWith("}")) throw new XamlParseException("Unterminated markup extension: " + s);
            string body = s.Substring(1, s.Length - 2).Trim();
            int i = 0;
            while (i < body.Length && !char.IsWhiteSpace(body[i]) && body[i] != ',') i++;
            string name = body.Substring(0, i);
            var args = new List<(string, string, bool)>();
            foreach (var part in Split(body.Substring(i)))
            {
                int eq = TopLevel(part, '=');
                var (v, q) = Unquote(eq < 0 ? part : part.Substring(eq + 1));
                args.Add((eq < 0 ? null : part.Substring(0, eq).Trim(), v, q));
            }
            return (name, args);
        }

        static IEnumerable<string> Split(string s)
        {
            int depth = 0, start = 0;
            char quote = '\0';
            for (int i = 0; i <= s.Length; i++)
            {
                char c = i < s.Length ? s[i] : ',';
                if (quote != '\0') { if (c == '\\') i++; else if (c == quote) quote = '\0'; continue; }
                if (c == '\'' || c == '"') quote = c;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == ',' && depth == 0)
                {
                    var part = s.Substring(start, Math.Min(i, s.Length) - start).Trim();
                    if (part.Length > 0) yield return part;
                    start = i + 1;
                }
            }
        }

        static int TopLevel(string s, char ch)
        {
            int depth = 0;
            char quote = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; continue; }
                if (c == '\'' || c == '"') quote = c;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == ch && depth == 0) return i;
            }
            return -1;
        }

        static (string, bool) Unquote(string v)
        {
            v = v.Trim();
            if (v.Length >= 2 && (v[0] == '\'' || v[0] == '"') && v[v.Length - 1] == v[0])
            {
                var sb = new StringBuilder();
                for (int i = 1; i < v.Length - 1; i++)
                {
                    if (v[i] == '\\' && i + 1 < v.Length - 1) i++;
                    sb.Append(v[i]);
                }
                return (sb.ToString(), true);
            }
            return (v, false);
        }
    }
}
