/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Components;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EmptyCardComponent : ContentView
{
    public EmptyCardComponent()
    {
        // Builds this view's content from its XAML markup.
        InitializeComponent();
    }
}
