/*
 * Replaces the built-in CarouselView renderer on Android so carousels show no overscroll glow or
 * bounce at their edges.
 */
using Android.Content;
using Android.Views;
using System.ComponentModel;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.CarouselView), typeof(JaldeTix.Droid.Renderers.CarouselViewRenderer))]

namespace JaldeTix.Droid.Renderers
{
    public class CarouselViewRenderer : Xamarin.Forms.Platform.Android.CarouselViewRenderer
    {
        public CarouselViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs changedProperty)
        {
            base.OnElementPropertyChanged(sender, changedProperty);
            // Set after the base handler on every element property change, so the setting is
            // applied again after each property update.
            OverScrollMode = OverScrollMode.Never;            
        }

    }
}
