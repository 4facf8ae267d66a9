/*
 * Registers a ScrollView renderer for Android that turns off the overscroll effect each time an
 * element is attached, after the base renderer has set up the native view.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.ScrollView), typeof(JaldeTix.Droid.Renderers.ScrollViewRenderer))]

namespace JaldeTix.Droid.Renderers
{
    class ScrollViewRenderer : Xamarin.Forms.Platform.Android.ScrollViewRenderer
    {
        public ScrollViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);
            OverScrollMode = OverScrollMode.Never;
        }
    }
}
