using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android;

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
