/*
 * Page code-behind that calls LoadDataOneTimeAsync when built, scrolls the collection to index 0
 * whenever a child is added, and reloads the most recently bound cached image once scrolling
 * reaches offset 200.
 */
using FFImageLoading.Forms;
using JaldeTix.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentPage
    {
        /// <summary>
        /// Holds only the last image whose binding context changed.
        /// </summary>
        private CachedImage image;
        public HomeView()
        {
            InitializeComponent();
            this.LoadDataOneTimeAsync();

            collection.ChildAdded += Collection_ChildAdded;
        }

        private void Collection_ChildAdded(object sender, ElementEventArgs e)
        {
            collection.ScrollTo(0);
        }

        private void CachedImage_BindingContextChanged(object sender, System.EventArgs e)
        {
            image = sender as CachedImage;
        }

        private void collection_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // This holds on every scroll event at or below 200 down, so the reload can repeat.
            if (e.VerticalOffset >= 200)
                image?.ReloadImage();
        }
    }
}
