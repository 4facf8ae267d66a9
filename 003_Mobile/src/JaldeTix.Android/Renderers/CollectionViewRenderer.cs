/*
 * Replaces the built-in CollectionView renderer on Android so every CollectionView shows no
 * overscroll effect at the list edges.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CollectionView), typeof(JaldeTix.Droid.Renderers.CollectionViewRenderer))]

namespace JaldeTix.Droid.Renderers
{
    public class CollectionViewRenderer : Xamarin.Forms.Platform.Android.CollectionViewRenderer
    {
        public CollectionViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ItemsView> elementChangedEvent)
        {
            base.OnElementChanged(elementChangedEvent);
            // Set after the base call, once the native view is set up for the new element.
            OverScrollMode = OverScrollMode.Never;
        }
    }
}
