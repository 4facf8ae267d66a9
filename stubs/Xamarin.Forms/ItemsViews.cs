// Stand-in for Xamarin.Forms: items views (CollectionView, CarouselView, IndicatorView) that materialise one view per item, and selection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    internal static class ItemViews
    {
        public static View Create(object item, DataTemplate template, BindableObject container)
        {
            var t = template is DataTemplateSelector s ? s.SelectTemplate(item, container) : template;
            var v = t?.CreateContent() as View ?? new Label { Text = item?.ToString() };
            v.BindingContext = item;
            return v;
        }

        public static View FromObject(object content, DataTemplate template)
        {
            if (template != null) { var v = template.CreateContent() as View; if (v != null) v.BindingContext = content; return v; }
            if (content is View view) return view;
            return content == null ? null : new Label { Text = content.ToString() };
        }
    }

    public class ItemsViewScrolledEventArgs : EventArgs
    {
        public double HorizontalDelta { get; set; }
        public double VerticalDelta { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public int FirstVisibleItemIndex { get; set; }
        public int CenterItemIndex { get; set; }
        public int LastVisibleItemIndex { get; set; }
    }

    public class ScrollToRequestEventArgs : EventArgs
    {
        public int Index { get; set; }
        public object Item { get; set; }
        public ScrollToPosition ScrollToPosition { get; set; }
        public bool IsAnimated { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IEnumerable<object> previousSelection, IEnumerable<object> currentSelection)
        {
            PreviousSelection = previousSelection.ToList(); CurrentSelection = currentSelection.ToList();
        }
        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }

    public interface IItemsLayout { }
    public abstract class ItemsLayout : BindableObject, IItemsLayout
    {
        protected ItemsLayout(ItemsLayoutOrientation orientation) { Orientation = orientation; }
        public ItemsLayoutOrientation Orientation { get; set; }
        public SnapPointsAlignment SnapPointsAlignment { get; set; }
        public SnapPointsType SnapPointsType { get; set; }
    }
    public class LinearItemsLayout : ItemsLayout
    {
        public LinearItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public static readonly IItemsLayout Vertical = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        public static readonly IItemsLayout Horizontal = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
        /// <summary>
        /// CarouselVertical and CarouselDefault keep the default snap settings here. Xamarin.Forms
        /// gives both of them mandatory single snapping aligned to the centre.
        /// </summary>
        public static readonly IItemsLayout CarouselVertical = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);
        public static readonly IItemsLayout CarouselDefault = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal);
        public double ItemSpacing { get; set; }
    }
    public class GridItemsLayout : ItemsLayout
    {
        public GridItemsLayout() : base(ItemsLayoutOrientation.Vertical) { }
        public GridItemsLayout(ItemsLayoutOrientation orientation) : base(orientation) { }
        public GridItemsLayout(int span, ItemsLayoutOrientation orientation) : base(orientation) { Span = span; }
        public int Span { get; set; } = 1;
        public double HorizontalItemSpacing { get; set; }
        public double VerticalItemSpacing { get; set; }
    }

    public abstract class ItemsView : View
    {
        INotifyCollectionChanged watched;
        readonly List<Element> generated = new List<Element>();

        public static readonly BindableProperty ItemsSourceProperty = BP.Of<IEnumerable>(nameof(ItemsSource), typeof(ItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).SourceChanged());
        public static readonly BindableProperty ItemTemplateProperty = BP.Of<DataTemplate>(nameof(ItemTemplate), typeof(ItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty EmptyViewProperty = BP.Of<object>(nameof(EmptyView), typeof(ItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty EmptyViewTemplateProperty = BP.Of<DataTemplate>(nameof(EmptyViewTemplate), typeof(ItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BP.Of<ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BP.Of<ScrollBarVisibility>(nameof(VerticalScrollBarVisibility), typeof(ItemsView), ScrollBarVisibility.Default);
        public static readonly BindableProperty RemainingItemsThresholdProperty = BP.Of<int>(nameof(RemainingItemsThreshold), typeof(ItemsView), -1);
        public static readonly BindableProperty RemainingItemsThresholdReachedCommandProperty = BP.Of<ICommand>(nameof(RemainingItemsThresholdReachedCommand), typeof(ItemsView));
        public static readonly BindableProperty ItemsUpdatingScrollModeProperty = BP.Of<ItemsUpdatingScrollMode>(nameof(ItemsUpdatingScrollMode), typeof(ItemsView), ItemsUpdatingScrollMode.KeepItemsInView);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public DataTemplate EmptyViewTemplate { get => (DataTemplate)GetValue(EmptyViewTemplateProperty); set => SetValue(EmptyViewTemplateProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public int RemainingItemsThreshold { get => (int)GetValue(RemainingItemsThresholdProperty); set => SetValue(RemainingItemsThresholdProperty, value); }
        public ICommand RemainingItemsThresholdReachedCommand { get => (ICommand)GetValue(RemainingItemsThresholdReachedCommandProperty); set => SetValue(RemainingItemsThresholdReachedCommandProperty, value); }
        public ItemsUpdatingScrollMode ItemsUpdatingScrollMode { get => (ItemsUpdatingScrollMode)GetValue(ItemsUpdatingScrollModeProperty); set => SetValue(ItemsUpdatingScrollModeProperty, value); }

        public event EventHandler<ItemsViewScrolledEventArgs> Scrolled;
        public event EventHandler<ScrollToRequestEventArgs> ScrollToRequested;
        public event EventHandler RemainingItemsThresholdReached;

        /// <summary>
        /// groupIndex is accepted but dropped, because the request arguments in this stub have no
        /// group field. Xamarin.Forms carries the group index in the request.
        /// </summary>
        public void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) =>
            ScrollToRequested?.Invoke(this, new ScrollToRequestEventArgs { Index = index, ScrollToPosition = position, IsAnimated = animate });
        /// <summary>
        /// group is dropped here. Index is looked up in a fresh copy of the items, so it is -1 when
        /// the item is absent. Xamarin.Forms passes the item and the group through in the request
        /// instead.
        /// </summary>
        public void ScrollTo(object item, object group = null, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) =>
            ScrollToRequested?.Invoke(this, new ScrollToRequestEventArgs { Item = item, Index = Items.IndexOf(item), ScrollToPosition = position, IsAnimated = animate });
        public void SendScrolled(ItemsViewScrolledEventArgs e) => Scrolled?.Invoke(this, e);
        public void SendRemainingItemsThresholdReached()
        {
            RemainingItemsThresholdReached?.Invoke(this, EventArgs.Empty);
            var c = RemainingItemsThresholdReachedCommand;
            if (c != null && c.CanExecute(null)) c.Execute(null);
        }

        internal List<object> Items => ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        void SourceChanged()
        {
            if (watched != null) watched.CollectionChanged -= OnCollectionChanged;
            watched = ItemsSource as INotifyCollectionChanged;
            if (watched != null) watched.CollectionChanged += OnCollectionChanged;
            Rebuild();
            OnItemsSourceChanged();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { Rebuild(); OnItemsSourceChanged(); }
        internal virtual void OnItemsSourceChanged() { }

        /// <summary>
        /// Every change to the source, item template, empty view, header or footer discards all
        /// views and rebuilds one view per item as logical children here. In Xamarin.Forms the
        /// platform renderer creates the item views.
        /// </summary>
        internal void Rebuild()
        {
            foreach (var v in generated) RemoveLogical(v);
            generated.Clear();
            foreach (var v in Generate()) if (v != null) { generated.Add(v); AddLogical(v); }
        }

        internal virtual IEnumerable<View> HeaderViews() => Enumerable.Empty<View>();
        internal virtual IEnumerable<View> FooterViews() => Enumerable.Empty<View>();
        internal virtual IEnumerable<View> ItemsContent(List<object> items) => items.Select(i => ItemViews.Create(i, ItemTemplate, this));

        IEnumerable<View> Generate()
        {
            foreach (var h in HeaderViews()) yield return h;
            var items = Items;
            if (items.Count == 0)
            {
                if (ItemsSource != null || EmptyView != null) yield return ItemViews.FromObject(EmptyView, EmptyViewTemplate);
            }
            else foreach (var v in ItemsContent(items)) yield return v;
            foreach (var f in FooterViews()) yield return f;
        }
    }

    public abstract class StructuredItemsView : ItemsView
    {
        public static readonly BindableProperty HeaderProperty = BP.Of<object>(nameof(Header), typeof(StructuredItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty HeaderTemplateProperty = BP.Of<DataTemplate>(nameof(HeaderTemplate), typeof(StructuredItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty FooterProperty = BP.Of<object>(nameof(Footer), typeof(StructuredItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty FooterTemplateProperty = BP.Of<DataTemplate>(nameof(FooterTemplate), typeof(StructuredItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty ItemsLayoutProperty = BP.Of<IItemsLayout>(nameof(ItemsLayout), typeof(StructuredItemsView), LinearItemsLayout.Vertical);
        public static readonly BindableProperty ItemSizingStrategyProperty = BP.Of<ItemSizingStrategy>(nameof(ItemSizingStrategy), typeof(StructuredItemsView), ItemSizingStrategy.MeasureAllItems);
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
        public ItemSizingStrategy ItemSizingStrategy { get => (ItemSizingStrategy)GetValue(ItemSizingStrategyProperty); set => SetValue(ItemSizingStrategyProperty, value); }
        internal override IEnumerable<View> HeaderViews() { var v = ItemViews.FromObject(Header, HeaderTemplate); if (v != null) yield return v; }
        internal override IEnumerable<View> FooterViews() { var v = ItemViews.FromObject(Footer, FooterTemplate); if (v != null) yield return v; }
    }

    public class SelectableItemsView : StructuredItemsView
    {
        List<object> last = new List<object>();
        INotifyCollectionChanged hooked;
        bool updating;

        public static readonly BindableProperty SelectionModeProperty = BP.Of<SelectionMode>(nameof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
        public static readonly BindableProperty SelectedItemProperty = BP.Of<object>(nameof(SelectedItem), typeof(SelectableItemsView), null, BindingMode.TwoWay,
            (b, o, n) => ((SelectableItemsView)b).SingleChanged(o, n));
        public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(IList<object>), typeof(SelectableItemsView), null, BindingMode.OneWay,
            propertyChanged: (b, o, n) => ((SelectableItemsView)b).ListChanged((IList<object>)n),
            defaultValueCreator: b => { var l = new ObservableCollection<object>(); ((SelectableItemsView)b).Hook(l); return l; });
        public static readonly BindableProperty SelectionChangedCommandProperty = BP.Of<ICommand>(nameof(SelectionChangedCommand), typeof(SelectableItemsView));
        public static readonly BindableProperty SelectionChangedCommandParameterProperty = BP.Of<object>(nameof(SelectionChangedCommandParameter), typeof(SelectableItemsView));

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IList<object> SelectedItems { get => (IList<object>)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        public ICommand SelectionChangedCommand { get => (ICommand)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
        public object SelectionChangedCommandParameter { get => GetValue(SelectionChangedCommandParameterProperty); set => SetValue(SelectionChangedCommandParameterProperty, value); }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public void UpdateSelectedItems(IList<object> newSelection)
        {
            var list = SelectedItems;
            updating = true;
            try { list.Clear(); foreach (var o in newSelection ?? new List<object>()) list.Add(o); }
            finally { updating = false; }
            MultipleChanged();
        }

        void Hook(IList<object> list)
        {
            if (hooked != null) hooked.CollectionChanged -= OnListChanged;
            hooked = list as INotifyCollectionChanged;
            if (hooked != null) hooked.CollectionChanged += OnListChanged;
        }

        void OnListChanged(object s, NotifyCollectionChangedEventArgs e) { if (!updating) MultipleChanged(); }

        void ListChanged(IList<object> list)
        {
            Hook(list);
            MultipleChanged();
        }

        void MultipleChanged()
        {
            var now = (SelectedItems ?? new List<object>()).ToList();
            if (now.SequenceEqual(last)) return;
            var prev = last;
            last = now;
            Raise(prev, now);
        }

        void SingleChanged(object o, object n)
        {
            if (SelectionMode == SelectionMode.Multiple) return;
            Raise(o == null ? new object[0] : new[] { o }, n == null ? new object[0] : new[] { n });
        }

        void Raise(IEnumerable<object> prev, IEnumerable<object> now)
        {
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(prev, now));
            var c = SelectionChangedCommand;
            var p = SelectionChangedCommandParameter;
            if (c != null && c.CanExecute(p)) c.Execute(p);
        }
    }

    public class GroupableItemsView : SelectableItemsView
    {
        public static readonly BindableProperty IsGroupedProperty = BP.Of<bool>(nameof(IsGrouped), typeof(GroupableItemsView), false, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty GroupHeaderTemplateProperty = BP.Of<DataTemplate>(nameof(GroupHeaderTemplate), typeof(GroupableItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public static readonly BindableProperty GroupFooterTemplateProperty = BP.Of<DataTemplate>(nameof(GroupFooterTemplate), typeof(GroupableItemsView), null, BindingMode.OneWay, (b, o, n) => ((ItemsView)b).Rebuild());
        public bool IsGrouped { get => (bool)GetValue(IsGroupedProperty); set => SetValue(IsGroupedProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public DataTemplate GroupFooterTemplate { get => (DataTemplate)GetValue(GroupFooterTemplateProperty); set => SetValue(GroupFooterTemplateProperty, value); }

        internal override IEnumerable<View> ItemsContent(List<object> items)
        {
            if (!IsGrouped) { foreach (var v in base.ItemsContent(items)) yield return v; yield break; }
            foreach (var group in items)
            {
                if (GroupHeaderTemplate != null) yield return ItemViews.Create(group, GroupHeaderTemplate, this);
                if (group is IEnumerable e && !(group is string))
                    foreach (var item in e) yield return ItemViews.Create(item, ItemTemplate, this);
                if (GroupFooterTemplate != null) yield return ItemViews.Create(group, GroupFooterTemplate, this);
            }
        }
    }

    public class CollectionView : GroupableItemsView { }

    public class CurrentItemChangedEventArgs : EventArgs
    {
        public CurrentItemChangedEventArgs(object previousItem, object currentItem) { PreviousItem = previousItem; CurrentItem = currentItem; }
        public object PreviousItem { get; }
        public object CurrentItem { get; }
    }
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(int previousPosition, int currentPosition) { PreviousPosition = previousPosition; CurrentPosition = currentPosition; }
        public int PreviousPosition { get; }
        public int CurrentPosition { get; }
    }

    public class CarouselView : ItemsView
    {
        bool syncing;
        public static readonly BindableProperty CurrentItemProperty = BP.Of<object>(nameof(CurrentItem), typeof(CarouselView), null, BindingMode.TwoWay, (b, o, n) => ((CarouselView)b).ItemMoved(o, n));
        public static readonly BindableProperty PositionProperty = BP.Of<int>(nameof(Position), typeof(CarouselView), 0, BindingMode.TwoWay, (b, o, n) => ((CarouselView)b).PositionMoved((int)o, (int)n));
        public static readonly BindableProperty IndicatorViewProperty = BP.Of<IndicatorView>(nameof(IndicatorView), typeof(CarouselView), null, BindingMode.OneWay, (b, o, n) => ((CarouselView)b).LinkIndicator());
        public static readonly BindableProperty LoopProperty = BP.Of<bool>(nameof(Loop), typeof(CarouselView), true);
        public static readonly BindableProperty IsSwipeEnabledProperty = BP.Of<bool>(nameof(IsSwipeEnabled), typeof(CarouselView), true);
        public static readonly BindableProperty IsBounceEnabledProperty = BP.Of<bool>(nameof(IsBounceEnabled), typeof(CarouselView), true);
        public static readonly BindableProperty IsScrollAnimatedProperty = BP.Of<bool>(nameof(IsScrollAnimated), typeof(CarouselView), true);
        public static readonly BindableProperty PeekAreaInsetsProperty = BP.Of<Thickness>(nameof(PeekAreaInsets), typeof(CarouselView), default(Thickness));
        public static readonly BindableProperty ItemsLayoutProperty = BP.Of<IItemsLayout>(nameof(ItemsLayout), typeof(CarouselView), LinearItemsLayout.CarouselDefault);
        public static readonly BindableProperty CurrentItemChangedCommandProperty = BP.Of<ICommand>(nameof(CurrentItemChangedCommand), typeof(CarouselView));
        public static readonly BindableProperty PositionChangedCommandProperty = BP.Of<ICommand>(nameof(PositionChangedCommand), typeof(CarouselView));

        public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public IndicatorView IndicatorView { get => (IndicatorView)GetValue(IndicatorViewProperty); set => SetValue(IndicatorViewProperty, value); }
        public bool Loop { get => (bool)GetValue(LoopProperty); set => SetValue(LoopProperty, value); }
        public bool IsSwipeEnabled { get => (bool)GetValue(IsSwipeEnabledProperty); set => SetValue(IsSwipeEnabledProperty, value); }
        public bool IsBounceEnabled { get => (bool)GetValue(IsBounceEnabledProperty); set => SetValue(IsBounceEnabledProperty, value); }
        public bool IsScrollAnimated { get => (bool)GetValue(IsScrollAnimatedProperty); set => SetValue(IsScrollAnimatedProperty, value); }
        public Thickness PeekAreaInsets { get => (Thickness)GetValue(PeekAreaInsetsProperty); set => SetValue(PeekAreaInsetsProperty, value); }
        public IItemsLayout ItemsLayout { get => (IItemsLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
        public ICommand CurrentItemChangedCommand { get => (ICommand)GetValue(CurrentItemChangedCommandProperty); set => SetValue(CurrentItemChangedCommandProperty, value); }
        public ICommand PositionChangedCommand { get => (ICommand)GetValue(PositionChangedCommandProperty); set => SetValue(PositionChangedCommandProperty, value); }
        public event EventHandler<CurrentItemChangedEventArgs> CurrentItemChanged;
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        internal override void OnItemsSourceChanged()
        {
            var items = Items;
            LinkIndicator();
            if (items.Count == 0) return;
            var cur = CurrentItem;
            if (cur != null && items.Contains(cur)) Sync(() => Position = items.IndexOf(cur));
            else CurrentItem = items[Math.Max(0, Math.Min(Position, items.Count - 1))];
        }

        void Sync(Action a) { syncing = true; try { a(); } finally { syncing = false; } }

        void ItemMoved(object o, object n)
        {
            if (!syncing)
            {
                var i = Items.IndexOf(n);
                if (i >= 0) Sync(() => Position = i);
            }
            CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(o, n));
            var c = CurrentItemChangedCommand;
            if (c != null && c.CanExecute(n)) c.Execute(n);
        }

        void PositionMoved(int o, int n)
        {
            if (!syncing)
            {
                var items = Items;
                if (n >= 0 && n < items.Count) Sync(() => CurrentItem = items[n]);
            }
            if (IndicatorView != null) IndicatorView.Position = n;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(o, n));
            var c = PositionChangedCommand;
            if (c != null && c.CanExecute(n)) c.Execute(n);
        }

        void LinkIndicator()
        {
            var iv = IndicatorView;
            if (iv == null) return;
            iv.ItemsSource = ItemsSource;
            iv.Position = Position;
        }
    }

    public class IndicatorView : View
    {
        public static readonly BindableProperty IndicatorColorProperty = BP.Of<Color>(nameof(IndicatorColor), typeof(IndicatorView), Color.Default);
        public static readonly BindableProperty SelectedIndicatorColorProperty = BP.Of<Color>(nameof(SelectedIndicatorColor), typeof(IndicatorView), Color.Default);
        public static readonly BindableProperty IndicatorSizeProperty = BP.Of<double>(nameof(IndicatorSize), typeof(IndicatorView), 6.0);
        public static readonly BindableProperty IndicatorsShapeProperty = BP.Of<IndicatorShape>(nameof(IndicatorsShape), typeof(IndicatorView), IndicatorShape.Circle);
        public static readonly BindableProperty PositionProperty = BP.Of<int>(nameof(Position), typeof(IndicatorView), 0, BindingMode.TwoWay);
        public static readonly BindableProperty CountProperty = BP.Of<int>(nameof(Count), typeof(IndicatorView), 0);
        public static readonly BindableProperty MaximumVisibleProperty = BP.Of<int>(nameof(MaximumVisible), typeof(IndicatorView), int.MaxValue);
        public static readonly BindableProperty HideSingleProperty = BP.Of<bool>(nameof(HideSingle), typeof(IndicatorView), true);
        /// <summary>
        /// Count is taken once, when ItemsSource is assigned, so later adds or removes in an
        /// observable collection leave it stale here. Xamarin.Forms listens for collection changes
        /// and updates Count.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BP.Of<IEnumerable>(nameof(ItemsSource), typeof(IndicatorView), null, BindingMode.OneWay,
            (b, o, n) => ((IndicatorView)b).Count = (n as IEnumerable)?.Cast<object>().Count() ?? 0);
        public static readonly BindableProperty IndicatorTemplateProperty = BP.Of<DataTemplate>(nameof(IndicatorTemplate), typeof(IndicatorView));
        public Color IndicatorColor { get => (Color)GetValue(IndicatorColorProperty); set => SetValue(IndicatorColorProperty, value); }
        public Color SelectedIndicatorColor { get => (Color)GetValue(SelectedIndicatorColorProperty); set => SetValue(SelectedIndicatorColorProperty, value); }
        public double IndicatorSize { get => (double)GetValue(IndicatorSizeProperty); set => SetValue(IndicatorSizeProperty, value); }
        public IndicatorShape IndicatorsShape { get => (IndicatorShape)GetValue(IndicatorsShapeProperty); set => SetValue(IndicatorsShapeProperty, value); }
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }
        public int MaximumVisible { get => (int)GetValue(MaximumVisibleProperty); set => SetValue(MaximumVisibleProperty, value); }
        public bool HideSingle { get => (bool)GetValue(HideSingleProperty); set => SetValue(HideSingleProperty, value); }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate IndicatorTemplate { get => (DataTemplate)GetValue(IndicatorTemplateProperty); set => SetValue(IndicatorTemplateProperty, value); }
    }
}
