// Stand-in for Xamarin.Forms.Platform.Android: FormsAppCompatActivity (loads and starts the Forms app) and the renderer bases.
using System;
using System.ComponentModel;
using Android.Content;
using AView = Android.Views.View;
using AEditText = Android.Widget.EditText;
using AColor = Android.Graphics.Color;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            if (!Forms.IsInitialized) throw new InvalidOperationException("Call Forms.Init (Activity, Bundle) before LoadApplication.");
            Xamarin.Forms.Application.Current = application ?? throw new ArgumentNullException(nameof(application));
            // No page is rendered in this stub; Xamarin.Forms also builds the renderers that show
            // the application's MainPage.
            application.SendStart();
        }

        // Back goes to the Forms app first (the shown page, then the modal or navigation stack); at the root the activity closes.
        public override void OnBackPressed()
        {
            if (Xamarin.Forms.Application.Current?.SendBackButtonPressed() != true) base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) => new AColor((int)(self.A * 255), (int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255));
    }

    // The Android view that shows one Forms element; SetElement hands it the element as the platform does.
    public class VisualElementRenderer<TElement> : AView where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context) { }

        public TElement Element { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null) Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        public ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class EntryRenderer : ViewRenderer<Entry, AEditText>
    {
        public EntryRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // Only an empty EditText is made in this stub; Xamarin.Forms also copies the Entry's
            // text, placeholder, colors and keyboard to it.
            if (Control == null && e.NewElement != null) SetNativeControl(new AEditText(Context));
        }
    }

    public class CollectionViewRenderer : VisualElementRenderer<ItemsView>
    {
        public CollectionViewRenderer(Context context) : base(context) { }
    }

    public class CarouselViewRenderer : VisualElementRenderer<ItemsView>
    {
        public CarouselViewRenderer(Context context) : base(context) { }
    }

    public class ScrollViewRenderer : AView
    {
        public ScrollViewRenderer(Context context) : base(context) { }

        public VisualElement Element { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : ViewRenderer<Picker, AEditText>
    {
        public PickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            // As with EntryRenderer, the EditText gets no title or selected item in this stub,
            // unlike Xamarin.Forms.
            if (Control == null && e.NewElement != null) SetNativeControl(new AEditText(Context));
        }
    }
}
