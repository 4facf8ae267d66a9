/*
 * Builds the stores page at runtime: it loads the page's XAML into named fields and produces the
 * view for each place suggestion in search results. Each suggestion shows main and secondary text.
 * Tapping one runs the SelectedItemCommand of the grid's binding context with that item, and also
 * raises selectedItemTapped. Colors come from page resources first, then application resources.
 */
namespace JaldeTix.Views
{
	using JaldeTix.Controls;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using Xamarin.Forms.PancakeView;

	public partial class StoresView : ContentPage
	{
		private void __InitComponentRuntime()
		{
			// This must run before the lookups below, because the named elements cannot be found
			// until the XAML is loaded.
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof (StoresView));
			mainGrid = this.FindByName<Grid>("mainGrid");
			map = this.FindByName<CustomMap>("map");
			storeDetailsContainer = this.FindByName<PancakeView>("storeDetailsContainer");
			searchAnotherPlaceContainer = this.FindByName<PancakeView>("searchAnotherPlaceContainer");
			searchControl = this.FindByName<JaldeTixAutoSuggestBox>("searchControl");
			placeLocationDetailsContainer = this.FindByName<PancakeView>("placeLocationDetailsContainer");
			anotherLocationContainer = this.FindByName<PancakeView>("anotherLocationContainer");
		}

		private DataTemplate CreatePlaceSuggestionTemplate()
		{
			return new DataTemplate(() =>
			{
				var itemLayout = new StackLayout();

				var tapGesture = new TapGestureRecognizer();
				// The command comes from mainGrid's context because each item's own context is the
				// suggestion itself. The lambda reads mainGrid when the template creates content,
				// so that field must already be assigned.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedItemCommand", source: mainGrid));
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				tapGesture.Tapped += selectedItemTapped;
				itemLayout.GestureRecognizers.Add(tapGesture);

				var mainTextLabel = new Label
				{
					FontFamily = "MontserratMedium",
					FontSize = 14d
				};
				mainTextLabel.SetBinding(Label.TextProperty, "StructuredFormatting.MainText");
				mainTextLabel.TextColor = GetResourceColor("Primary");
				itemLayout.Children.Add(mainTextLabel);

				var secondaryTextLabel = new Label
				{
					Margin = new Thickness(0d, -5d, 0d, 5d),
					FontFamily = "MontserratRegular",
					FontSize = 12d
				};
				secondaryTextLabel.SetBinding(Label.TextProperty, "StructuredFormatting.SecondaryText");
				secondaryTextLabel.TextColor = Color.DarkGray;
				itemLayout.Children.Add(secondaryTextLabel);

				return itemLayout;
			});
		}

		private object LoadSearchResultTemplate() => CreatePlaceSuggestionTemplate().CreateContent();

		private Color GetResourceColor(string key)
		{
			if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
				return (Color)value;
			return (Color)Application.Current.Resources[key];
		}
	}
}
