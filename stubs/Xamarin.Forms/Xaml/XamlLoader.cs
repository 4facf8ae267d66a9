// Stand-in for Xamarin.Forms (XAML): the run-time XAML loader behind InitializeComponent (LoadFromXaml).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var (doc, file) = XamlResources.Find(callingType);
            XamlLoader.LoadRoot(view, doc, file);
            return view;
        }
    }

    public class XamlParseException : Exception
    {
        /// <summary>
        /// This stub puts the file name, line and position only into the message text. The
        /// Xamarin.Forms XamlParseException also carries them as an IXmlLineInfo in its XmlInfo
        /// property.
        /// </summary>
        public XamlParseException(string message, Exception inner = null) : base(message, inner) { }
    }

    // The embedded .xaml resources of an assembly, by x:Class.
    static class XamlResources
    {
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, (string Text, string File)>> byAssembly =
            new ConcurrentDictionary<Assembly, Dictionary<string, (string, string)>>();

        public static (XDocument, string) Find(Type type)
        {
            var map = byAssembly.GetOrAdd(type.Assembly, Scan);
            if (!map.TryGetValue(type.FullName, out var found))
                throw new XamlParseException($"No embedded XAML resource with x:Class=\"{type.FullName}\" in {type.Assembly.GetName().Name}");
            return (XDocument.Parse(found.Text, LoadOptions.SetLineInfo), found.File);
        }

        static Dictionary<string, (string, string)> Scan(Assembly asm)
        {
            var map = new Dictionary<string, (string, string)>();
            foreach (var name in asm.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n, StringComparer.Ordinal))
            {
                string text;
                using (var r = new StreamReader(asm.GetManifestResourceStream(name))) text = r.ReadToEnd();
                string cls;
                try
                {
                    using (var xr = XmlReader.Create(new StringReader(text)))
                    {
                        xr.MoveToContent();
                        cls = xr.GetAttribute("Class", XamlLoader.X);
                    }
                }
                catch (XmlException) { continue; }
                if (cls != null && !map.ContainsKey(cls)) map[cls] = (text, name);
            }
            return map;
        }
    }

    // State of one load: the file's root, its name scopes and the chain of objects being built (for resources).
    sealed class XamlContext
    {
        public object Root;
        public string File;
        public INameScope Scope;
        public List<INameScope> OuterScopes = new List<INameScope>();
        public List<object> OuterHolders = new List<object>();
        public List<(object Obj, XElement El)> Stack = new List<(object, XElement)>();
        public XElement Current;
        public List<Action> Deferred = new List<Action>();
        public bool Finishing;

        public object FindName(string name)
        {
            var o = Scope.FindByName(name);
            for (int i = 0; o == null && i < OuterScopes.Count; i++) o = OuterScopes[i].FindByName(name);
            return o;
        }

        public IEnumerable<object> Holders()
        {
            for (int i = Stack.Count - 1; i >= 0; i--) yield return Stack[i].Obj;
            foreach (var h in OuterHolders) yield return h;
        }

        public object FindResource(string key)
        {
            foreach (var h in Holders())
            {
                var rd = h as ResourceDictionary ?? (h as VisualElement)?.Resources ?? (h as Application)?.Resources;
                if (rd != null && rd.TryGetValue(key, out var v)) return v;
            }
            var app = Application.Current?.Resources;
            if (app != null && app.TryGetValue(key, out var av)) return av;
            throw new XamlParseException($"StaticResource not found for key {key} ({Where(Current)})");
        }

        public Type ResolveTypeName(string prefixed) => XamlTypes.ResolvePrefixed(prefixed, Current);

        public string Where(XObject node) =>
            node is IXmlLineInfo li && li.HasLineInfo() ? $"{File} line {li.LineNumber}, position {li.LinePosition}" : File;
    }

    static class XamlLoader
    {
        public const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string Mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        public static readonly object Skip = new object();

        public static void LoadRoot(object root, XDocument doc, string file)
        {
            var ctx = new XamlContext { Root = root, File = file };
            var bo = root as BindableObject;
            ctx.Scope = (bo != null ? NameScope.GetNameScope(bo) : null) ?? new NameScope();
            if (bo != null && NameScope.GetNameScope(bo) == null) NameScope.SetNameScope(bo, ctx.Scope);
            RegisterName(root, doc.Root, ctx);
            Populate(root, doc.Root, ctx);
            Finish(ctx);
        }

        static void Finish(XamlContext ctx)
        {
            ctx.Finishing = true;
            foreach (var a in ctx.Deferred.ToList()) a();
        }

        // ---- objects ----

        static object Create(XElement e, XamlContext ctx, object target = null, object property = null)
        {
            ctx.Current = e;
            string local = e.Name.LocalName, ns = e.Name.NamespaceName;
            if (ns == X)
            {
                var xt = XamlTypes.Resolve(ns, local);
                if (xt != null) return TypeConversion.Convert(Text(e) ?? "", xt, ctx);
                if (local == "Null") return null;
            }
            if (local == "StaticResource" && XamlTypes.IsFormsUri(ns))
                return ctx.FindResource((string)e.Attribute("Key") ?? Text(e));
            if ((local == "OnPlatform" || local == "OnIdiom") && XamlTypes.IsFormsUri(ns)) return OnElement(e, ctx);

            var type = BuiltIn(ns, local) ?? XamlTypes.Resolve(ns, local) ?? XamlTypes.Resolve(ns, local + "Extension")
                ?? throw new XamlParseException($"Type {e.Name} not found ({ctx.Where(e)})");
            var text = Text(e);
            if (text != null && !e.Elements().Any() && ContentPropertyOf(type) == null)
                return TypeConversion.Convert(text, type, ctx);

            var used = new HashSet<string>();
            object obj;
            try { obj = Construct(type, e, ctx, used); }
            catch (TargetInvocationException ex) { throw new XamlParseException($"Creating {type.Name} failed ({ctx.Where(e)}): {ex.InnerException?.Message}", ex.InnerException); }
            RegisterName(obj, e, ctx);

            if (obj is DataTemplate dt && e.Elements().Any(c => !c.Name.LocalName.Contains('.')))
            {
                var content = e.Elements().First(c => !c.Name.LocalName.Contains('.'));
                var outer = new XamlContext { Root = ctx.Root, File = ctx.File };
                outer.OuterScopes.Add(ctx.Scope);
                outer.OuterScopes.AddRange(ctx.OuterScopes);
                outer.OuterHolders.AddRange(ctx.Holders());
                dt.LoadTemplate = () => Instantiate(content, outer);
                foreach (var a in e.Attributes()) SetAttribute(obj, a, ctx, used);
                return obj;
            }
            Populate(obj, e, ctx, used);
            if (obj is IMarkupExtension || type.GetMethod("ProvideValue", new[] { typeof(IServiceProvider) }) != null && type.GetInterfaces().Any(i => i.Name.StartsWith("IMarkupExtension")))
                return Provide(obj, ctx, target, property);
            return obj;
        }

        static object Instantiate(XElement content, XamlContext outer)
        {
            var ctx = new XamlContext { Root = outer.Root, File = outer.File, Scope = new NameScope(), OuterScopes = outer.OuterScopes, OuterHolders = outer.OuterHolders };
            var obj = Create(content, ctx);
            if (obj is BindableObject bo) NameScope.SetNameScope(bo, ctx.Scope);
            Finish(ctx);
            return obj;
        }

        static object Construct(Type type, XElement e, XamlContext ctx, HashSet<string> used)
        {
            if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(type);
            var attrs = e.Attributes().Where(a => a.Name.Namespace == XNamespace.None).ToDictionary(a => a.Name.LocalName, StringComparer.OrdinalIgnoreCase);
            var ctor = type.GetConstructors().Where(c => c.GetParameters().All(p => attrs.ContainsKey(p.Name) || p.HasDefaultValue))
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new XamlParseException($"No usable constructor for {type.Name} ({ctx.Where(e)})");
            var args = ctor.GetParameters().Select(p =>
            {
                if (!attrs.TryGetValue(p.Name, out var a)) return p.DefaultValue;
                used.Add(a.Name.LocalName);
                return TypeConversion.Convert(Value(a.Value, ctx, null, null), p.ParameterType, ctx);
            }).ToArray();
            return ctor.Invoke(args);
        }

        static void RegisterName(object obj, XElement e, XamlContext ctx)
        {
            var name = (string)e.Attribute(XName.Get("Name", X));
            if (name == null) return;
            // When a second element uses an x:Name that is already registered, this stub keeps the
            // first registration and goes on without error. In Xamarin.Forms,
            // NameScope.RegisterName rejects a duplicate name and loading fails.
            if (ctx.Scope.FindByName(name) == null) ctx.Scope.RegisterName(name, obj);
            if (obj is Element el) { if (string.IsNullOrEmpty(el.StyleId)) el.StyleId = name; }
            else
            {
                var p = obj?.GetType().GetProperty("Name", typeof(string));
                if (p != null && p.CanWrite) p.SetValue(obj, name);
            }
        }

        static void Populate(object obj, XElement e, XamlContext ctx, HashSet<string> used = null)
        {
            ctx.Stack.Add((obj, e));
            try
            {
                var children = e.Elements().ToList();
                foreach (var c in children.Where(c => c.Name.LocalName.EndsWith(".Resources")))
                    SetPropertyElement(obj, c, ctx);
                foreach (var a in e.Attributes().OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1))
                    SetAttribute(obj, a, ctx, used);
                var content = new List<XElement>();
                foreach (var c in children.Where(c => !c.Name.LocalName.EndsWith(".Resources")))
                {
                    if (c.Name.LocalName.Contains('.')) SetPropertyElement(obj, c, ctx);
                    else content.Add(c);
                }
                var text = children.Count == 0 ? Text(e) : null;
                if (content.Count > 0 || text != null) SetContent(obj, e, content, text, ctx);
            }
            finally { ctx.Stack.RemoveAt(ctx.Stack.Count - 1); ctx.Current = e; }
        }

        static void SetContent(object obj, XElement e, List<XElement> content, string text, XamlContext ctx)
        {
            var cp = ContentPropertyOf(obj.GetType());
            if (cp != null)
            {
                if (text != null) { SetMember(obj, null, cp, text, ctx, e); return; }
                var existing = obj.GetType().GetProperty(cp)?.GetValue(obj);
                foreach (var c in content)
                {
                    var v = Create(c, ctx, obj, cp);
                    if (v == Skip) continue;
                    if (content.Count > 1 && existing != null && Adder(existing, v) != null) AddTo(existing, v, c, ctx);
                    else SetMember(obj, null, cp, v, ctx, c);
                }
                return;
            }
            if (text != null) throw new XamlParseException($"{obj.GetType().Name} takes no text content ({ctx.Where(e)})");
            foreach (var c in content)
            {
                var v = Create(c, ctx, obj, null);
                if (v != Skip) AddTo(obj, v, c, ctx);
            }
        }

        static void AddTo(object collection, object item, XElement itemElement, XamlContext ctx)
        {
            if (collection is ResourceDictionary rd)
            {
                var key = (string)itemElement.Attribute(XName.Get("Key", X));
                if (key != null) rd.Add(key, item);
                else if (item is Style st) rd.Add(st);
                else throw new XamlParseException($"Resource without x:Key ({ctx.Where(itemElement)})");
                return;
            }
            var add = Adder(collection, item) ?? throw new XamlParseException($"Cannot add {item?.GetType().Name} to {collection.GetType().Name} ({ctx.Where(itemElement)})");
            add.Invoke(collection, new[] { item });
        }

        static MethodInfo Adder(object collection, object item) =>
            collection.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == "Add" && m.GetParameters().Length == 1 && (item == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(item)))
                .OrderBy(m => m.GetParameters()[0].ParameterType == typeof(object) ? 1 : 0).FirstOrDefault()
            ?? (collection is IList ? typeof(IList).GetMethod("Add") : null);

        // ---- attributes and property elements ----

        static void SetAttribute(object obj, XAttribute a, XamlContext ctx, HashSet<string> used)
        {
            if (a.IsNamespaceDeclaration || a.Name.Namespace == X || a.Name.Namespace == Mc || Ignorable(a)) return;
            if (used != null && used.Contains(a.Name.LocalName) && a.Name.Namespace == XNamespace.None) return;
            string local = a.Name.LocalName;
            Type owner = null;
            int dot = local.LastIndexOf('.');
            if (dot > 0)
            {
                var ns = a.Name.Namespace == XNamespace.None ? a.Parent.GetDefaultNamespace().NamespaceName : a.Name.NamespaceName;
                owner = XamlTypes.Resolve(ns, local.Substring(0, dot)) ?? throw new XamlParseException($"Type {local.Substring(0, dot)} not found ({ctx.Where(a)})");
                local = local.Substring(dot + 1);
            }
            var stack = ctx.Stack.ToList();
            var current = ctx.Current;
            void Apply()
            {
                ctx.Current = a.Parent;
                if (owner == null && obj.GetType().GetEvent(local) is EventInfo ev && FindMember(obj, null, local).Type == null)
                {
                    var m = FindMethod(ctx.Root.GetType(), a.Value.Trim())
                        ?? throw new XamlParseException($"No method {a.Value} on {ctx.Root.GetType().Name} for event {local} ({ctx.Where(a)})");
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, m.IsStatic ? null : ctx.Root, m));
                    return;
                }
                var v = Value(a.Value, ctx, obj, local);
                if (v != Skip) SetMember(obj, owner, local, v, ctx, a);
            }
            Run(Apply, stack, ctx, a);
        }

        // Runs a property assignment; one that names an element not created yet is retried when the file is loaded.
        static void Run(Action apply, List<(object, XElement)> stack, XamlContext ctx, XObject where)
        {
            try { apply(); }
            catch (ForwardReference fr)
            {
                if (ctx.Finishing) throw new XamlParseException($"x:Reference: no element named {fr.Name} ({ctx.Where(where)})");
                ctx.Deferred.Add(() =>
                {
                    var saved = ctx.Stack;
                    ctx.Stack = stack;
                    try { Run(apply, stack, ctx, where); } finally { ctx.Stack = saved; }
                });
            }
            catch (XamlParseException) { throw; }
            catch (Exception ex)
            {
                var inner = ex is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : ex;
                throw new XamlParseException($"{inner.Message} ({ctx.Where(where)})", inner);
            }
        }

        static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
                if (m != null) return m;
            }
            return null;
        }

        static bool Ignorable(XAttribute a)
        {
            if (a.Name.Namespace == XNamespace.None) return false;
            if (a.Name.NamespaceName.StartsWith("http://xamarin.com/schemas/2014/forms/design")) return true;
            var ign = (string)a.Document?.Root?.Attribute(XName.Get("Ignorable", Mc));
            if (ign == null) return false;
            var prefix = a.Parent.GetPrefixOfNamespace(a.Name.Namespace);
            return prefix != null && ign.Split(' ').Contains(prefix);
        }

        static void SetPropertyElement(object obj, XElement pe, XamlContext ctx)
        {
            string local = pe.Name.LocalName;
            int dot = local.LastIndexOf('.');
            var ownerType = XamlTypes.Resolve(pe.Name.NamespaceName, local.Substring(0, dot))
                ?? throw new XamlParseException($"Type {local.Substring(0, dot)} not found ({ctx.Where(pe)})");
            string prop = local.Substring(dot + 1);
            ctx.Current = pe;
            var clr = obj.GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance) != null ? obj.GetType().GetProperty(prop) : null;
            bool own = clr != null && (ownerType.IsInstanceOfType(obj) || Static(ownerType, "Get" + prop) == null && Static(ownerType, "Set" + prop) == null);
            Type owner = own ? null : ownerType;
            var stack = ctx.Stack.ToList();
            Run(() =>
            {
                var children = pe.Elements().ToList();
                if (children.Count == 0)
                {
                    var text = Text(pe);
                    if (text != null) SetMember(obj, owner, prop, text, ctx, pe);
                    return;
                }
                var (bp, _, type) = FindMember(obj, owner, prop);
                object existing = GetMember(obj, owner, prop, bp);
                ctx.Stack.Add((obj, pe));
                try
                {
                    var values = new List<(object, XElement)>();
                    bool adding = existing != null && IsCollection(type);
                    foreach (var c in children)
                    {
                        var v = Create(c, ctx, obj, (object)bp ?? prop);
                        if (v == Skip) continue;
                        if (adding && !(children.Count == 1 && type.IsInstanceOfType(v))) AddTo(existing, v, c, ctx);
                        else values.Add((v, c));
                    }
                    if (values.Count == 0) return;
                    if (values.Count == 1 && (type == null || type.IsInstanceOfType(values[0].Item1) || !IsCollection(type)))
                    {
                        if (existing is ResourceDictionary erd && values[0].Item1 is ResourceDictionary nrd && !CanSet(obj, owner, prop, bp))
                        { foreach (var kv in (IDictionary<string, object>)nrd) erd[kv.Key] = kv.Value; return; }
                        SetMember(obj, owner, prop, values[0].Item1, ctx, pe);
                        return;
                    }
                    if (existing == null && type != null && !type.IsAbstract && !type.IsInterface && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        existing = Activator.CreateInstance(type);
                        SetMember(obj, owner, prop, existing, ctx, pe);
                    }
                    if (existing == null) throw new XamlParseException($"{prop} is not a collection to add to ({ctx.Where(pe)})");
                    foreach (var (v, c) in values) AddTo(existing, v, c, ctx);
                }
                finally { ctx.Stack.RemoveAt(ctx.Stack.Count - 1); }
            }, stack, ctx, pe);
        }

        static bool IsCollection(Type t) => t != null && t != typeof(string) && typeof(IEnumerable).IsAssignableFrom(t);

        static MethodInfo Static(Type t, string name) =>
            t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).FirstOrDefault(m => m.Name == name);

        // Finds the bindable property (XProperty field), the CLR property and the value type of a member.
        static (BindableProperty Bp, PropertyInfo Clr, Type Type) FindMember(object obj, Type owner, string name)
        {
            const BindingFlags SF = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var bp = (owner ?? obj.GetType()).GetField(name + "Property", SF)?.GetValue(null) as BindableProperty;
            PropertyInfo clr = null;
            if (owner == null)
                clr = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.Name == name && p.GetIndexParameters().Length == 0)
                    .OrderByDescending(p => Depth(p.DeclaringType)).FirstOrDefault();
            var type = clr?.PropertyType ?? bp?.ReturnType;
            if (bp != null && (clr == null || clr.PropertyType == typeof(object))) type = bp.ReturnType;
            if (type == null && owner != null) type = Static(owner, "Set" + name)?.GetParameters().ElementAtOrDefault(1)?.ParameterType;
            if (name == "Value" && owner == null && obj.GetType().GetProperty("Property")?.GetValue(obj) is BindableProperty target)
                type = target.ReturnType;
            return (bp, clr, type);
        }

        static int Depth(Type t) { int d = 0; for (; t != null; t = t.BaseType) d++; return d; }

        static object GetMember(object obj, Type owner, string name, BindableProperty bp)
        {
            if (owner == null) return obj.GetType().GetProperties().Where(p => p.Name == name && p.GetIndexParameters().Length == 0).OrderByDescending(p => Depth(p.DeclaringType)).FirstOrDefault()?.GetValue(obj);
            var get = Static(owner, "Get" + name);
            if (get != null) return get.Invoke(null, new[] { obj });
            return bp != null && obj is BindableObject bo ? bo.GetValue(bp) : null;
        }

        static bool CanSet(object obj, Type owner, string name, BindableProperty bp) =>
            bp != null || (owner == null ? obj.GetType().GetProperty(name)?.CanWrite == true : Static(owner, "Set" + name) != null);

        static void SetMember(object obj, Type owner, string name, object value, XamlContext ctx, XObject where)
        {
            var (bp, clr, type) = FindMember(obj, owner, name);
            if (bp == null && clr == null && (owner == null || Static(owner, "Set" + name) == null))
                throw new XamlParseException($"No property, bindable property, or event found for '{name}' on {(owner ?? obj.GetType()).Name} ({ctx.Where(where)})");
            if (value is BindingBase binding && bp != null && !typeof(BindingBase).IsAssignableFrom(bp.ReturnType))
            {
                ((BindableObject)obj).SetBinding(bp, binding);
                return;
            }
            if (value is string s && type == typeof(BindableProperty)) value = ResolveBindableProperty(s, ctx, where);
            var converted = TypeConversion.Convert(value, type, ctx);
            if (type != null && converted != null && !type.IsInstanceOfType(converted))
            {
                var coll = GetMember(obj, owner, name, bp);
                if (coll != null && Adder(coll, converted) != null) { Adder(coll, converted).Invoke(coll, new[] { converted }); return; }
                throw new XamlParseException($"Cannot assign {converted.GetType().Name} to {name} ({type.Name}) ({ctx.Where(where)})");
            }
            if (bp != null && obj is BindableObject b && (clr == null || !clr.CanWrite || owner != null || clr.DeclaringType.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly) != null))
                b.SetValue(bp, converted);
            else if (clr != null && clr.CanWrite) clr.SetValue(obj, converted);
            else if (owner != null && Static(owner, "Set" + name) is MethodInfo set) set.Invoke(null, new[] { obj, converted });
            else
            {
                var coll = clr?.GetValue(obj);
                if (coll != null && converted != null && Adder(coll, converted) != null) Adder(coll, converted).Invoke(coll, new[] { converted });
                else throw new XamlParseException($"Property {name} is read-only ({ctx.Where(where)})");
            }
        }

        static BindableProperty ResolveBindableProperty(string s, XamlContext ctx, XObject where)
        {
            s = s.Trim();
            Type owner = null;
            string name = s;
            int dot = s.LastIndexOf('.');
            if (dot > 0) { owner = XamlTypes.ResolvePrefixed(s.Substring(0, dot), ctx.Current); name = s.Substring(dot + 1); }
            else
            {
                for (int i = ctx.Stack.Count - 1; i >= 0 && owner == null; i--)
                {
                    var o = ctx.Stack[i].Obj;
                    if (o.GetType().GetProperty("TargetType")?.GetValue(o) is Type tt) owner = tt;
                    else if (o is VisualElement) owner = o.GetType();
                }
            }
            if (owner == null) throw new XamlParseException($"No target type for property {s} ({ctx.Where(where)})");
            return owner.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty
                ?? throw new XamlParseException($"No bindable property {name} on {owner.Name} ({ctx.Where(where)})");
        }

        // ---- values and markup extensions ----

        static object Value(string raw, XamlContext ctx, object target, object property)
        {
            if (raw.StartsWith("{}")) return raw.Substring(2);
            if (!MarkupParser.IsMarkup(raw)) return raw;
            return Markup(raw, ctx, target, property);
        }

        static object Markup(string raw, XamlContext ctx, object target, object property)
        {
            var (name, args) = MarkupParser.Parse(raw);
            var el = ctx.Current;
            string prefix = name.Contains(':') ? name.Substring(0, name.IndexOf(':')) : "";
            string local = name.Substring(prefix.Length == 0 ? 0 : prefix.Length + 1);
            var ns = (prefix == "" ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(prefix))?.NamespaceName
                ?? throw new XamlParseException($"Unknown prefix {prefix} ({ctx.Where(el)})");
            var type = (local == "Binding" && XamlTypes.IsFormsUri(ns) ? typeof(BindingExtension) : BuiltIn(ns, local)) ?? XamlTypes.Resolve(ns, local + "Extension") ?? XamlTypes.Resolve(ns, local)
                ?? throw new XamlParseException($"Markup extension {name} not found ({ctx.Where(el)})");
            var obj = Activator.CreateInstance(type);
            foreach (var (key, v, quoted) in args)
            {
                var prop = key ?? ContentPropertyOf(type) ?? throw new XamlParseException($"{name} takes no positional argument ({ctx.Where(el)})");
                object value = quoted ? v : Value(v, ctx, obj, prop);
                if (value == Skip) continue;
                var pi = type.GetProperty(prop) ?? throw new XamlParseException($"{name} has no property {prop} ({ctx.Where(el)})");
                var bp = type.GetField(prop + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;
                if (value is BindingBase bb && bp != null && obj is BindableObject bo && !typeof(BindingBase).IsAssignableFrom(bp.ReturnType)) bo.SetBinding(bp, bb);
                else pi.SetValue(obj, TypeConversion.Convert(value, pi.PropertyType, ctx));
            }
            ctx.Current = el;
            return obj is IMarkupExtension || IsMarkupExtension(type) ? Provide(obj, ctx, target, property) : obj;
        }

        static Type BuiltIn(string ns, string local)
        {
            if (ns == X)
                return local == "Reference" ? typeof(ReferenceExtension) : local == "Type" ? typeof(TypeExtension) : local == "Null" ? typeof(NullExtension)
                    : local == "Static" ? typeof(StaticExtension) : null;
            if (XamlTypes.IsFormsUri(ns))
                return local == "StaticResource" ? typeof(StaticResourceExtension) : local == "OnPlatform" ? typeof(OnPlatformExtension)
                    : local == "OnIdiom" ? typeof(OnIdiomExtension) : local == "FontImage" ? typeof(FontImageExtension) : null;
            return null;
        }

        static bool IsMarkupExtension(Type t) => t.GetInterfaces().Any(i => i.Name.StartsWith("IMarkupExtension"));

        static object Provide(object ext, XamlContext ctx, object target, object property)
        {
            var sp = new XamlServiceProvider(ctx, target, property);
            if (ext is IMarkupExtension me) return me.ProvideValue(sp);
            var m = ext.GetType().GetMethod("ProvideValue", new[] { typeof(IServiceProvider) });
            try { return m.Invoke(ext, new object[] { sp }); }
            catch (TargetInvocationException ex) when (ex.InnerException != null) { throw ex.InnerException; }
        }

        // <OnPlatform x:TypeArguments="T"><On Platform="Android" Value=".."/></OnPlatform>, <OnIdiom x:TypeArguments="T" Phone=".." Tablet=".."/>
        static object OnElement(XElement e, XamlContext ctx)
        {
            bool platform = e.Name.LocalName == "OnPlatform";
            // The stub always behaves as if it runs on Android on a phone, so it picks the Android
            // or Phone value and falls back to Default. Xamarin.Forms picks the value from
            // Device.RuntimePlatform or Device.Idiom of the running device. For example, a page
            // with Platform="iOS" and a Default value always gets the Default value here.
            string want = platform ? "Android" : "Phone";
            var typeArg = (string)e.Attribute(XName.Get("TypeArguments", X));
            var type = typeArg != null ? XamlTypes.ResolvePrefixed(typeArg, e) : null;
            object pick = null;
            XObject where = e;
            foreach (var key in new[] { want, "Default" })
            {
                var a = e.Attribute(key);
                if (a != null) { pick = Value(a.Value, ctx, null, null); where = a; break; }
                var pe = e.Elements().FirstOrDefault(c => c.Name.LocalName == e.Name.LocalName + "." + key);
                if (pe != null) { pick = pe.Elements().Any() ? Create(pe.Elements().First(), ctx) : Text(pe); break; }
                if (platform && key == want)
                {
                    var on = e.Elements().FirstOrDefault(c => c.Name.LocalName == "On" && ((string)c.Attribute("Platform") ?? "").Split(',').Any(p => p.Trim() == want));
                    if (on == null) continue;
                    var va = on.Attribute("Value");
                    var ve = on.Elements().FirstOrDefault(c => c.Name.LocalName == "On.Value");
                    pick = va != null ? Value(va.Value, ctx, null, null) : ve != null ? Create(ve.Elements().First(), ctx) : Text(on);
                    break;
                }
            }
            if (pick == null) return Skip;
            return type != null ? TypeConversion.Convert(pick, type, ctx) : pick;
        }

        // ---- helpers ----

        static string Text(XElement e)
        {
            var t = string.Concat(e.Nodes().OfType<XText>().Select(x => x.Value)).Trim();
            return t.Length == 0 ? null : t;
        }

        static readonly ConcurrentDictionary<Type, string> contentProps = new ConcurrentDictionary<Type, string>();

        static string ContentPropertyOf(Type t) => contentProps.GetOrAdd(t, type =>
        {
            for (var x = type; x != null; x = x.BaseType)
            {
                var cp = x.GetCustomAttributesData().FirstOrDefault(d => d.AttributeType.Name == "ContentPropertyAttribute");
                if (cp != null) return cp.ConstructorArguments[0].Value as string;
            }
            return null;
        });
    }

    // XML namespaces and names to CLR types: x:, clr-namespace:NS[;assembly=A] and URIs mapped by [XmlnsDefinition].
    static class XamlTypes
    {
        const string FormsUri = "http://xamarin.com/schemas/2014/forms";
        static readonly ConcurrentDictionary<(string, string), Type> cache = new ConcurrentDictionary<(string, string), Type>();
        static readonly Dictionary<string, Type> xTypes = new Dictionary<string, Type>
        {
            ["String"] = typeof(string), ["Int32"] = typeof(int), ["Int64"] = typeof(long), ["Double"] = typeof(double), ["Single"] = typeof(float),
            ["Boolean"] = typeof(bool), ["Char"] = typeof(char), ["Byte"] = typeof(byte), ["Decimal"] = typeof(decimal), ["TimeSpan"] = typeof(TimeSpan),
            ["Object"] = typeof(object), ["Uri"] = typeof(Uri),
        };
        static bool loadedMore;

        public static bool IsFormsUri(string ns) => ns == FormsUri;

        public static Type ResolvePrefixed(string prefixed, XElement context)
        {
            prefixed = prefixed.Trim();
            int colon = prefixed.IndexOf(':');
            var ns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(prefixed.Substring(0, colon));
            if (ns == null) return null;
            return Resolve(ns.NamespaceName, prefixed.Substring(colon + 1));
        }

        public static Type Resolve(string ns, string name)
        {
            if (ns == XamlLoader.X) return xTypes.TryGetValue(name, out var xt) ? xt : null;
            if (cache.TryGetValue((ns, name), out var t)) return t;
            t = Find(ns, name);
            if (t == null && !loadedMore) { LoadMore(); t = Find(ns, name); }
            if (t != null) cache[(ns, name)] = t;
            return t;
        }

        static Type Find(string ns, string name)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies();
            if (ns.StartsWith("clr-namespace:"))
            {
                var parts = ns.Substring("clr-namespace:".Length).Split(';');
                string clrNs = parts[0].Trim(), full = clrNs + "." + name;
                var asmName = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("assembly="))?.Substring("assembly=".Length);
                if (asmName != null)
                {
                    Assembly a = loaded.FirstOrDefault(x => x.GetName().Name == asmName);
                    if (a == null) try { a = Assembly.Load(new AssemblyName(asmName)); } catch (Exception) { }
                    var t = a?.GetType(full);
                    if (t != null) return t;
                }
                return AppDomain.CurrentDomain.GetAssemblies().Select(x => Safe(() => x.GetType(full))).FirstOrDefault(x => x != null);
            }
            foreach (var asm in loaded)
            {
                foreach (var d in Safe(() => asm.GetCustomAttributesData()) ?? Array.Empty<CustomAttributeData>())
                {
                    if (d.AttributeType.Name != "XmlnsDefinitionAttribute" || d.ConstructorArguments.Count < 2 || (string)d.ConstructorArguments[0].Value != ns) continue;
                    var target = asm;
                    var an = d.NamedArguments.FirstOrDefault(n => n.MemberName == "AssemblyName").TypedValue.Value as string;
                    if (an != null) target = loaded.FirstOrDefault(x => x.GetName().Name == an) ?? Safe(() => Assembly.Load(new AssemblyName(an)));
                    var t = Safe(() => target?.GetType((string)d.ConstructorArguments[1].Value + "." + name));
                    if (t != null) return t;
                }
            }
            return null;
        }

        static T Safe<T>(Func<T> f) where T : class { try { return f(); } catch (Exception) { return null; } }

        // Plug-in assemblies that only XAML mentions may not be loaded yet: load the references and the app folder's assemblies.
        static void LoadMore()
        {
            loadedMore = true;
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
                foreach (var r in queue.Dequeue().GetReferencedAssemblies())
                    if (seen.Add(r.Name) && Safe(() => Assembly.Load(r)) is Assembly a) queue.Enqueue(a);
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                var n = Path.GetFileNameWithoutExtension(file);
                if (!seen.Add(n) || n.StartsWith("System.") || n.StartsWith("Microsoft.")) continue;
                Safe(() => Assembly.Load(new AssemblyName(n)));
            }
        }
    }
}
