/*
 * Builds the stores page in code rather than XAML. A map with bound location, pins and
 * pin-selection command sits under five overlays, all stacked in one single-cell Grid: four cards
 * and a round "my location" button. CreateCard hides three of the cards at start (disabled, zero
 * opacity), so only the another-location card is visible at first. Click handlers on the back
 * buttons and on the search-elsewhere button switch between cards, and most of those buttons also
 * bind a view-model command. Every binding is a string path that resolves against the
 * StoresViewModel the constructor assigns after the tree is built.
 */
using JaldeTix.Controls;
using JaldeTix.Interfaces;
using JaldeTix.Libraries.Places.Models;
using JaldeTix.Models.CustomMaps;
using JaldeTix.ViewModels;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Extensions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;


namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StoresView : ContentPage
    {
        /// <summary>
        /// The same instance is set as BindingContext, so the string bindings below and code
        /// holding this field see the same state.
        /// </summary>
        StoresViewModel _viewModel;

        /// <summary>
        /// Kept as fields rather than locals so the map, cards and search box stay reachable after
        /// construction, for example to toggle or animate the cards.
        /// </summary>
        Grid mainGrid;
        CustomMap map;
        PancakeView storeDetailsContainer;
        PancakeView searchAnotherPlaceContainer;
        JaldeTixAutoSuggestBox searchControl;
        PancakeView placeLocationDetailsContainer;
        PancakeView anotherLocationContainer;

        /// <summary>
        /// Bindings created in InitializeComponent do nothing until BindingContext is set; the
        /// context then flows down to every child, resolving all paths at once.
        /// </summary>
        public StoresView()
        {
            InitializeComponent();
            BindingContext = _viewModel = new StoresViewModel();
        }

        /// <summary>
        /// The Grid has no row or column definitions, so every child lands in cell 0,0 and later
        /// children draw over earlier ones: the map is the bottom layer and the my-location button
        /// is the top. Reordering Children changes which layer covers which. The "Primary" colour
        /// is read once from the application resources and passed to each builder.
        /// </summary>
        private void InitializeComponent()
        {
            var primary = (Color)Application.Current.Resources["Primary"];

            Title = "Tiendas";
            BackgroundColor = Color.White;

            map = new CustomMap { Visual = VisualMarker.Material };
            map.SetBinding(CustomMap.CurrentPositionProperty, "MyCurrentLocation");
            map.SetBinding(CustomMap.CustomPinsProperty, "StoresPins");
            map.SetBinding(CustomMap.SelectedPinChangedCommandProperty, "SelectedPinChangedCommand");
            map.MapClicked += map_MapClicked;
            map.OnClickMapOrPin += map_OnClickMapOrPin;

            storeDetailsContainer = CreateCard(CreateStoreDetails(primary), true);
            searchAnotherPlaceContainer = CreateCard(CreateSearchAnotherPlace(primary), true);
            placeLocationDetailsContainer = CreateCard(CreatePlaceLocationDetails(primary), true);
            anotherLocationContainer = CreateCard(CreateAnotherLocation(primary), false);

            var myLocationImage = new Image
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(10),
                Source = new FontImageSource { Glyph = "\uF124", Size = 20, FontFamily = "FontAwesomeRegular", Color = primary },
                Visual = VisualMarker.Default
            };
            var myLocationTap = new TapGestureRecognizer();
            myLocationTap.SetBinding(TapGestureRecognizer.CommandProperty, "MoveToMyLocationCommand");
            myLocationImage.GestureRecognizers.Add(myLocationTap);

            var myLocationContainer = new PancakeView
            {
                CornerRadius = new CornerRadius(25),
                HeightRequest = 50,
                BackgroundColor = Color.White,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = ForPlatform(new Thickness(20), new Thickness(20, 20, 10, 110)),
                Shadow = new DropShadow { Opacity = 0.2f, Color = primary },
                Content = myLocationImage
            };

            mainGrid = new Grid
            {
                Children =
                {
                    map,
                    storeDetailsContainer,
                    searchAnotherPlaceContainer,
                    placeLocationDetailsContainer,
                    anotherLocationContainer,
                    myLocationContainer
                }
            };

            Content = mainGrid;
        }

        /// <summary>
        /// Picks a per-platform value. Any platform other than iOS or Android gets default(T): for
        /// example, ForPlatform(22, 25) returns 25 on Android but 0 elsewhere, and a Thickness
        /// falls back to all zeros.
        /// </summary>
        static T ForPlatform<T>(T iOS, T android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return default(T);
            }
        }

        /// <summary>
        /// Cards fill the width and sit at the top of the shared cell. On iOS the 70 top margin
        /// keeps them lower than on Android, which uses 30.
        /// </summary>
        static PancakeView CreateCard(View content, bool hidden)
        {
            var card = new PancakeView
            {
                Margin = ForPlatform(new Thickness(30, 70, 30, 30), new Thickness(30)),
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Shadow = new DropShadow(),
                Content = content
            };

            // A hidden card keeps its place in layout instead of using IsVisible, so it can be
            // revealed by raising Opacity. It is disabled so its controls ignore input while
            // transparent.
            if (hidden)
            {
                card.IsEnabled = false;
                card.Opacity = 0;
            }

            return card;
        }

        /// <summary>
        /// The -10 top margin pulls the button up toward the content above it. Callers may also
        /// bind Command; the handler and the command then both run on a click.
        /// </summary>
        static Button CreateBackButton(Color primary, EventHandler clicked)
        {
            var button = new Button
            {
                Margin = new Thickness(20, -10, 20, 0),
                BackgroundColor = Color.Transparent,
                FontFamily = "MontserratMedium",
                HorizontalOptions = LayoutOptions.Center,
                ImageSource = new FontImageSource { Glyph = "\uF104", Size = 20, FontFamily = "FontAwesomeSolid", Color = primary },
                Text = "Regresar",
                TextColor = primary,
                TextTransform = TextTransform.None,
                Visual = VisualMarker.Default
            };
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// Day text is fixed while the hours text and the row's visibility come from binding paths,
        /// so a day whose visibility flag is false drops out entirely.
        /// </summary>
        static StackLayout CreateScheduleRow(string day, string visibilityPath, string hoursPath)
        {
            var dayLabel = new Label
            {
                FontFamily = "MontserratMedium",
                FontSize = 12,
                MaxLines = 1,
                Text = day,
                TextColor = Color.Black
            };

            var hoursLabel = new Label
            {
                FontFamily = "MontserratRegular",
                FontSize = 12,
                MaxLines = 1,
                TextColor = Color.Black
            };
            hoursLabel.SetBinding(Label.TextProperty, hoursPath);

            var row = new StackLayout { Children = { dayLabel, hoursLabel } };
            row.SetBinding(IsVisibleProperty, visibilityPath);
            return row;
        }

        /// <summary>
        /// Builds the store card as a two-column grid: an 80x80 logo in column 0, and name,
        /// address, schedule/phone, distance/directions and a back button in rows 0–4. Every
        /// store-specific value binds under "CurrentStore.", so replacing CurrentStore refreshes
        /// the whole card at once.
        /// </summary>
        Grid CreateStoreDetails(Color primary)
        {
            var logo = new Frame
            {
                Margin = new Thickness(10),
                Padding = new Thickness(-5),
                CornerRadius = 10,
                HasShadow = false,
                HeightRequest = 80,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 80,
                Content = new Image { Aspect = Aspect.AspectFit, Source = "expendio" }
            };
            // Spanning all five rows keeps column 0 only as wide as the logo, so the text rows in
            // column 1 stack beside it rather than below it.
            Grid.SetRowSpan(logo, 5);

            var branchName = new Label
            {
                Margin = new Thickness(0, 10, 10, 5),
                FontFamily = "MontserratMedium",
                MaxLines = 2,
                TextColor = primary
            };
            branchName.SetBinding(Label.TextProperty, "CurrentStore.Branchname");
            Grid.SetColumn(branchName, 1);

            var address = new Label
            {
                Margin = new Thickness(0, -5, 10, 5),
                FontFamily = "MontserratRegular",
                FontSize = 12,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Color.Black
            };
            address.SetBinding(Label.TextProperty, "CurrentStore.Address");
            Grid.SetRow(address, 1);
            Grid.SetColumn(address, 1);

            var scheduleTitle = new Label
            {
                FontFamily = "MontserratMedium",
                FontSize = 12,
                Text = "Horario",
                TextColor = primary
            };
            // The title and the schedule list share the IsVisibleAnySchedule flag, so a store with
            // no schedule hides both together.
            scheduleTitle.SetBinding(IsVisibleProperty, "CurrentStore.IsVisibleAnySchedule");

            var schedules = new StackLayout
            {
                Children =
                {
                    CreateScheduleRow("Lun-Vie", "CurrentStore.IsVisibleScheduleLV", "CurrentStore.HorarioLV"),
                    CreateScheduleRow("Sab", "CurrentStore.IsVisibleScheduleSab", "CurrentStore.HorarioSab"),
                    CreateScheduleRow("Dom", "CurrentStore.IsVisibleScheduleDom", "CurrentStore.HorarioDom")
                }
            };
            schedules.SetBinding(IsVisibleProperty, "CurrentStore.IsVisibleAnySchedule");

            var phone = new Label
            {
                Margin = new Thickness(0, 5),
                FontFamily = "MontserratMedium",
                FontSize = 12,
                MaxLines = 1,
                TextColor = primary
            };
            phone.SetBinding(Label.TextProperty, "CurrentStore.Phone");
            var phoneTap = new TapGestureRecognizer();
            // The phone number reacts to taps through the callStoreTapped event handler rather
            // than a bound command.
            phoneTap.Tapped += callStoreTapped;
            phone.GestureRecognizers.Add(phoneTap);

            var storeInfo = new StackLayout { Children = { scheduleTitle, schedules, phone } };
            Grid.SetRow(storeInfo, 2);
            Grid.SetColumn(storeInfo, 1);

            var distance = new Label
            {
                FontFamily = "MontserratMedium",
                FontSize = 12,
                TextColor = Color.Gray
            };
            // Distance binds to a top-level view-model property, not a CurrentStore member, so it
            // updates independently of the store object.
            distance.SetBinding(Label.TextProperty, "CurrentStoreDistance");

            var distanceBadge = new PancakeView
            {
                Padding = new Thickness(5),
                BackgroundColor = Color.LightGray,
                CornerRadius = new CornerRadius(5),
                VerticalOptions = LayoutOptions.Center,
                Content = distance
            };

            var directions = new Button
            {
                Padding = new Thickness(10, 0),
                CornerRadius = 15,
                FontFamily = "MontserratMedium",
                FontSize = 12,
                HeightRequest = 35,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ImageSource = new FontImageSource { Glyph = "\uF3C5", Size = 16, FontFamily = "FontAwesomeSolid", Color = Color.White },
                Text = "¿Cómo llegar?"
            };
            directions.SetBinding(Button.CommandProperty, "GetStoreDirectionsCommand");
            Grid.SetColumn(directions, 1);

            // The Auto column sizes the grey badge to its text, and the Star column gives the rest
            // of the width to the directions button.
            var distanceRow = new Grid
            {
                Margin = new Thickness(0, 0, 10, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { distanceBadge, directions }
            };
            Grid.SetRow(distanceRow, 3);
            Grid.SetColumn(distanceRow, 1);

            // The button spans both columns so it centres under the full card width rather than
            // only the text column.
            var backButton = CreateBackButton(primary, hideStoreDetails);
            Grid.SetRow(backButton, 4);
            Grid.SetColumnSpan(backButton, 2);

            return new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { logo, branchName, address, storeInfo, distanceRow, backButton }
            };
        }

        /// <summary>
        /// Builds the search card and, as a side effect, stores the suggest box in searchControl.
        /// Search text, busy state and results are bound; the maximum list height, placeholder and
        /// item template are fixed values.
        /// </summary>
        Grid CreateSearchAnotherPlace(Color primary)
        {
            searchControl = new JaldeTixAutoSuggestBox { Margin = new Thickness(0, 5, 0, 0) };
            searchControl.SetBinding(JaldeTixAutoSuggestBox.IsBusyProperty, "IsBusy");
            searchControl.SetBinding(JaldeTixAutoSuggestBox.ItemsSourceProperty, "SearchResult");
            searchControl.SetValue(JaldeTixAutoSuggestBox.MaxCollectionHeightProperty, 200d);
            searchControl.SetValue(JaldeTixAutoSuggestBox.PlaceholderProperty, "Buscar");
            searchControl.SetBinding(JaldeTixAutoSuggestBox.SearchTextProperty, "TextSearch");
            // The template factory LoadSearchResultTemplate runs once for each result item the box
            // displays.
            searchControl.SetValue(JaldeTixAutoSuggestBox.ItemTemplateProperty, new DataTemplate(LoadSearchResultTemplate));

            // This back button runs both BackButtonShowAnimationClick and
            // BackToSearchAnotherPlaceCommand. A bound command can also disable the button when
            // its CanExecute returns false.
            var backButton = CreateBackButton(primary, BackButtonShowAnimationClick);
            backButton.SetBinding(Button.CommandProperty, "BackToSearchAnotherPlaceCommand");
            Grid.SetRow(backButton, 1);

            return new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { searchControl, backButton }
            };
        }

        /// <summary>
        /// A read-only suggest box shows the chosen place's MainText as its placeholder, not as its
        /// text, so the card echoes the selection without accepting input.
        /// </summary>
        Grid CreatePlaceLocationDetails(Color primary)
        {
            var selectedPlace = new JaldeTixAutoSuggestBox { Margin = new Thickness(0, 5, 0, 0) };
            selectedPlace.SetValue(JaldeTixAutoSuggestBox.IsReadOnlyProperty, true);
            selectedPlace.SetBinding(JaldeTixAutoSuggestBox.PlaceholderProperty, "CurrentPrediction.StructuredFormatting.MainText");

            var storesCount = new Span { FontFamily = "MontserratBold", FontSize = 16 };
            storesCount.SetBinding(Span.TextProperty, "NearbyPlacesStoresCount");

            var placeName = new Span { FontFamily = "MontserratBold", FontSize = 16 };
            placeName.SetBinding(Span.TextProperty, "CurrentPrediction.StructuredFormatting.MainText");

            // The sentence mixes fixed spans and bound spans. With a count of "5" and a MainText
            // of "Centro" it reads "Se han encontrado 5 cerca de Centro."
            var summary = new Label
            {
                Margin = new Thickness(0, -10, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { FontFamily = "MontserratRegular", FontSize = 16, Text = "Se han encontrado " },
                        storesCount,
                        new Span { FontFamily = "MontserratRegular", FontSize = 16, Text = " cerca de " },
                        placeName,
                        new Span { FontFamily = "MontserratBold", FontSize = 16, Text = "." }
                    }
                }
            };
            Grid.SetColumn(summary, 1);

            // The summary sits only in the middle column. Its 8 of 10.4 star units give it about
            // 77% of the width, with roughly 11.5% empty on each side.
            var summaryRow = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) }
                },
                Children = { summary }
            };
            Grid.SetRow(summaryRow, 1);

            var backButton = CreateBackButton(primary, BackButtonPlaceDetailsShowAnimationClick);
            Grid.SetRow(backButton, 2);

            return new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { selectedPlace, summaryRow, backButton }
            };
        }

        /// <summary>
        /// Builds the card shown at start: a bound nearby-stores message above a button that opens
        /// the search for another place.
        /// </summary>
        Grid CreateAnotherLocation(Color primary)
        {
            // This label starts hidden, has fixed text and no binding. It sits in the same cell as
            // nearbyStores, so making it visible would draw it over that label.
            var noStoresNearby = new Label
            {
                Margin = new Thickness(0, 20, 0, 10),
                FontFamily = "MontserratRegular",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                IsVisible = false,
                TextColor = Color.Black,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Se han encontrado " },
                        new Span { FontAttributes = FontAttributes.Bold, Text = "0" },
                        new Span { FontAttributes = FontAttributes.Bold, Text = " sucursales " },
                        new Span { Text = "cerca de ti." }
                    }
                }
            };
            Grid.SetColumn(noStoresNearby, 1);

            var nearbyStores = new Label
            {
                Margin = new Thickness(0, 20, 0, 10),
                FontFamily = "MontserratRegular",
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };
            // NearbyStoresText comes from the view model, so the wording and count of nearby
            // stores are decided there, not in this layout.
            nearbyStores.SetBinding(Label.TextProperty, "NearbyStoresText");
            Grid.SetColumn(nearbyStores, 1);

            var messageRow = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) }
                },
                Children = { noStoresNearby, nearbyStores }
            };

            // With HeightRequest 45, a corner radius of 22 on iOS is just under half the height
            // and gives a pill shape; Android uses 25.
            var searchElsewhere = new Button
            {
                Margin = new Thickness(20, 0, 20, 10),
                BackgroundColor = primary,
                CornerRadius = ForPlatform(22, 25),
                FontFamily = "MontserratRegular",
                HeightRequest = 45,
                ImageSource = new FontImageSource { Glyph = "\uF3C5", Size = 20, FontFamily = "FontAwesomeSolid", Color = Color.White },
                Text = "¿Buscar en otra ubicación?",
                TextTransform = TextTransform.None,
                Visual = VisualMarker.Default
            };
            // One click runs the local show-animation handler and also executes
            // SearchAnotherPlaceCommand.
            searchElsewhere.Clicked += SearchAnotherLocationShowAnimationClick;
            searchElsewhere.SetBinding(Button.CommandProperty, "SearchAnotherPlaceCommand");
            Grid.SetRow(searchElsewhere, 1);

            return new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { messageRow, searchElsewhere }
            };
        }
    }
}
