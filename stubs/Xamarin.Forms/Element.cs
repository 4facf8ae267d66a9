// Stand-in for Xamarin.Forms: Element tree (Parent, LogicalChildren, name scopes, resource lookup), VisualElement and View.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class ElementEventArgs : EventArgs
    {
        public ElementEventArgs(Element element) { Element = element; }
        public Element Element { get; }
    }

    internal sealed class HookList<T> : ObservableCollection<T>
    {
        readonly Action<T, int> added; readonly Action<T> removed;
        public HookList(Action<T, int> added, Action<T> removed) { this.added = added; this.removed = removed; }
        protected override void InsertItem(int i, T item) { base.InsertItem(i, item); added?.Invoke(item, i); }
        protected override void RemoveItem(int i) { var x = this[i]; base.RemoveItem(i); removed?.Invoke(x); }
        protected override void SetItem(int i, T item) { var x = this[i]; base.SetItem(i, item); removed?.Invoke(x); added?.Invoke(item, i); }
        protected override void ClearItems() { var xs = this.ToList(); base.ClearItems(); foreach (var x in xs) removed?.Invoke(x); }
    }

    public class Element : BindableObject
    {
        Element parent;
        readonly List<Element> logical = new List<Element>();

        public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element));
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element));
        public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string StyleId { get; set; }

        public Element Parent
        {
            get => parent;
            set
            {
                if (parent == value) return;
                OnPropertyChanging();
                parent = value;
                OnParentSet();
                OnPropertyChanged();
            }
        }

        public IReadOnlyList<Element> LogicalChildren => logical.AsReadOnly();
        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;

        protected virtual void OnParentSet()
        {
            if (parent != null) SetInheritedBindingContext(this, parent.BindingContext);
            ParentChanged();
        }

        internal virtual void ParentChanged() { }

        protected virtual void OnChildAdded(Element child) => ChildAdded?.Invoke(this, new ElementEventArgs(child));
        protected virtual void OnChildRemoved(Element child, int oldLogicalIndex) => ChildRemoved?.Invoke(this, new ElementEventArgs(child));

        internal void AddLogical(Element child, int index = -1)
        {
            if (child == null) return;
            if (index < 0 || index > logical.Count) logical.Add(child); else logical.Insert(index, child);
            child.Parent = this;
            OnChildAdded(child);
        }

        internal void RemoveLogical(Element child)
        {
            if (child == null) return;
            var i = logical.IndexOf(child);
            if (i < 0) return;
            logical.RemoveAt(i);
            OnChildRemoved(child, i);
            if (child.Parent == this) child.Parent = null;
        }

        // Everything that inherits this element's BindingContext (logical children plus gestures, toolbar items, spans...).
        internal virtual IEnumerable<Element> ContextChildren => logical;

        protected override void OnBindingContextChanged()
        {
            var ctx = BindingContext;
            foreach (var c in ContextChildren.ToArray()) SetInheritedBindingContext(c, ctx);
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// When no element up the Parent chain holds a name scope, this stub returns null.
        /// Xamarin.Forms throws InvalidOperationException for an element that is not in any name
        /// scope.
        /// </summary>
        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                var scope = NameScope.GetNameScope(e);
                if (scope != null) return scope.FindByName(name);
            }
            return null;
        }

        internal IEnumerable<Element> Descendants()
        {
            foreach (var c in ContextChildren.ToArray())
            {
                yield return c;
                foreach (var d in c.Descendants()) yield return d;
            }
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }

    public interface IVisual { }
    public static class VisualMarker
    {
        sealed class Marker : IVisual { readonly string n; public Marker(string n) { this.n = n; } public override string ToString() => n; }
        public static IVisual Default { get; } = new Marker("Default");
        public static IVisual Material { get; } = new Marker("Material");
        public static IVisual MatchParent { get; } = new Marker("MatchParent");
    }

    public interface IAnimatable { void BatchBegin(); void BatchCommit(); }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class VisualElement : Element, IAnimatable
    {
        static BindableProperty P<T>(string name, object def = null, BindingMode mode = BindingMode.OneWay, BindableProperty.BindingPropertyChangedDelegate changed = null) =>
            BindableProperty.Create(name, typeof(T), typeof(VisualElement), def, mode, propertyChanged: changed);

        public static readonly BindableProperty IsVisibleProperty = P<bool>(nameof(IsVisible), true);
        public static readonly BindableProperty IsEnabledProperty = P<bool>(nameof(IsEnabled), true);
        public static readonly BindableProperty OpacityProperty = P<double>(nameof(Opacity), 1.0);
        public static readonly BindableProperty BackgroundColorProperty = P<Color>(nameof(BackgroundColor), Color.Default);
        public static readonly BindableProperty BackgroundProperty = P<Brush>(nameof(Background));
        public static readonly BindableProperty WidthRequestProperty = P<double>(nameof(WidthRequest), -1.0);
        public static readonly BindableProperty HeightRequestProperty = P<double>(nameof(HeightRequest), -1.0);
        public static readonly BindableProperty MinimumWidthRequestProperty = P<double>(nameof(MinimumWidthRequest), -1.0);
        public static readonly BindableProperty MinimumHeightRequestProperty = P<double>(nameof(MinimumHeightRequest), -1.0);
        public static readonly BindableProperty WidthProperty = P<double>(nameof(Width), -1.0);
        public static readonly BindableProperty HeightProperty = P<double>(nameof(Height), -1.0);
        public static readonly BindableProperty XProperty = P<double>(nameof(X), 0.0);
        public static readonly BindableProperty YProperty = P<double>(nameof(Y), 0.0);
        public static readonly BindableProperty ScaleProperty = P<double>(nameof(Scale), 1.0);
        public static readonly BindableProperty ScaleXProperty = P<double>(nameof(ScaleX), 1.0);
        public static readonly BindableProperty ScaleYProperty = P<double>(nameof(ScaleY), 1.0);
        public static readonly BindableProperty RotationProperty = P<double>(nameof(Rotation), 0.0);
        public static readonly BindableProperty RotationXProperty = P<double>(nameof(RotationX), 0.0);
        public static readonly BindableProperty RotationYProperty = P<double>(nameof(RotationY), 0.0);
        public static readonly BindableProperty TranslationXProperty = P<double>(nameof(TranslationX), 0.0);
        public static readonly BindableProperty TranslationYProperty = P<double>(nameof(TranslationY), 0.0);
        public static readonly BindableProperty AnchorXProperty = P<double>(nameof(AnchorX), 0.5);
        public static readonly BindableProperty AnchorYProperty = P<double>(nameof(AnchorY), 0.5);
        public static readonly BindableProperty InputTransparentProperty = P<bool>(nameof(InputTransparent), false);
        public static readonly BindableProperty IsFocusedProperty = P<bool>(nameof(IsFocused), false);
        public static readonly BindableProperty FlowDirectionProperty = P<FlowDirection>(nameof(FlowDirection), FlowDirection.MatchParent);
        public static readonly BindableProperty VisualProperty = P<IVisual>(nameof(Visual), VisualMarker.MatchParent);
        public static readonly BindableProperty StyleProperty = P<Style>(nameof(Style), null, BindingMode.OneWay, (b, o, n) => ((VisualElement)b).StyleChanged((Style)n));

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty) && IsEnabledCore; set => SetValue(IsEnabledProperty, value); }
        protected internal virtual bool IsEnabledCore => true;
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); private set => SetValue(WidthProperty, value); }
        public double Height { get => (double)GetValue(HeightProperty); private set => SetValue(HeightProperty, value); }
        public double X { get => (double)GetValue(XProperty); private set => SetValue(XProperty, value); }
        public double Y { get => (double)GetValue(YProperty); private set => SetValue(YProperty, value); }
        public Rectangle Bounds => new Rectangle(X, Y, Width, Height);
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double ScaleX { get => (double)GetValue(ScaleXProperty); set => SetValue(ScaleXProperty, value); }
        public double ScaleY { get => (double)GetValue(ScaleYProperty); set => SetValue(ScaleYProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double RotationX { get => (double)GetValue(RotationXProperty); set => SetValue(RotationXProperty, value); }
        public double RotationY { get => (double)GetValue(RotationYProperty); set => SetValue(RotationYProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }
        public IVisual Visual { get => (IVisual)GetValue(VisualProperty); set => SetValue(VisualProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public IList<string> StyleClass { get; set; }

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler SizeChanged;
        /// <summary>
        /// In this stub, Focus always returns true. It sets IsFocused and raises Focused at once,
        /// even when the element is already focused, and never asks a platform. In Xamarin.Forms
        /// the request goes to the platform renderer, and the result says whether focus was taken.
        /// </summary>
        public bool Focus() { SetValue(IsFocusedProperty, true); Focused?.Invoke(this, new FocusEventArgs(this, true)); return true; }
        public void Unfocus() { SetValue(IsFocusedProperty, false); Unfocused?.Invoke(this, new FocusEventArgs(this, false)); }

        // Layout is plain here: the device may report a size, nothing is measured.
        public void Layout(Rectangle bounds)
        {
            X = bounds.X; Y = bounds.Y; Width = bounds.Width; Height = bounds.Height;
            OnSizeAllocated(bounds.Width, bounds.Height);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void OnSizeAllocated(double width, double height) { }
        /// <summary>
        /// InvalidateMeasure does nothing in this stub. In Xamarin.Forms it raises
        /// MeasureInvalidated so the layout is measured again.
        /// </summary>
        protected virtual void InvalidateMeasure() { }
        /// <summary>
        /// BatchBegin and BatchCommit are empty in this stub, so nothing is ever deferred. In
        /// Xamarin.Forms they hold back layout updates until the matching commit.
        /// </summary>
        public void BatchBegin() { }
        public void BatchCommit() { }

        ResourceDictionary resources;
        internal bool HasResources => resources != null;
        public ResourceDictionary Resources
        {
            get { if (resources == null) { resources = new ResourceDictionary(); resources.Changed += OnResourcesChanged; } return resources; }
            set
            {
                if (resources == value) return;
                if (resources != null) resources.Changed -= OnResourcesChanged;
                resources = value;
                if (resources != null) resources.Changed += OnResourcesChanged;
                OnResourcesChanged();
            }
        }
        void OnResourcesChanged() => RefreshImplicitStyles();

        IList<TriggerBase> triggers;
        public IList<TriggerBase> Triggers => triggers ?? (triggers = new HookList<TriggerBase>((t, i) => t.AttachTo(this), t => t.DetachFrom(this)));
        IList<Behavior> behaviors;
        public IList<Behavior> Behaviors => behaviors ?? (behaviors = new HookList<Behavior>((b, i) => b.AttachTo(this), b => b.DetachFrom(this)));
        IList<Effect> effects;
        public IList<Effect> Effects => effects ?? (effects = new HookList<Effect>((e, i) => e.Element = this, e => e.Element = null));

        Style applied;
        void ApplyStyle(Style s)
        {
            if (applied == s) return;
            applied?.Unapply(this);
            applied = s;
            s?.Apply(this);
        }

        void StyleChanged(Style n)
        {
            if (n != null) ApplyStyle(n); else { ApplyStyle(null); RefreshImplicitStyle(); }
        }

        internal void RefreshImplicitStyle()
        {
            if (GetValue(StyleProperty) != null) return;
            Style found = null;
            for (var t = GetType(); t != null && t != typeof(BindableObject); t = t.BaseType)
                if (ResourceLookup.TryGet(this, t.FullName, out var v) && v is Style s && (t == GetType() || s.ApplyToDerivedTypes)) { found = s; break; }
            ApplyStyle(found);
        }

        internal void RefreshImplicitStyles()
        {
            RefreshImplicitStyle();
            foreach (var d in Descendants().OfType<VisualElement>().ToArray()) d.RefreshImplicitStyle();
        }

        internal override void ParentChanged() => RefreshImplicitStyles();
    }

    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }

        IList<IGestureRecognizer> gestures;
        public IList<IGestureRecognizer> GestureRecognizers => gestures ?? (gestures = new HookList<IGestureRecognizer>(
            (g, i) => { if (g is Element e) { e.Parent = this; } },
            g => { if (g is Element e && e.Parent == this) e.Parent = null; }));

        internal override IEnumerable<Element> ContextChildren =>
            gestures == null ? base.ContextChildren : base.ContextChildren.Concat(gestures.OfType<Element>());
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
    }

    public class NameScope : INameScope
    {
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);
        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
        public object FindByName(string name) => names.TryGetValue(name, out var o) ? o : null;
        public void RegisterName(string name, object scopedElement)
        {
            if (names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
            names[name] = scopedElement;
        }
    }

    public static class ResourceLookup
    {
        public static bool TryGet(Element start, string key, out object value)
        {
            for (var e = start; e != null; e = e.Parent)
            {
                if (e is VisualElement ve && ve.HasResources && ve.Resources.TryGetValue(key, out value)) return true;
                if (e is Application a && a.HasResources && a.Resources.TryGetValue(key, out value)) return true;
            }
            var app = Application.Current;
            if (app != null && app.HasResources && app.Resources.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }
    }
}
