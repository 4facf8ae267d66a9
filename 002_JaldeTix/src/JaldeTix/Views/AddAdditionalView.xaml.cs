/*
 * Lets the user pick contacts in a collection view and remove them again, keeping the view model's
 * selected list and empty-view flag in step with the control. When the page appears, data loading
 * starts on a background task, and principal users are limited to single selection. Each selection
 * change rebuilds the list from the control. Tapping remove edits the list and pushes the rest
 * back into the control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JaldeTix.Helpers;
using JaldeTix.Models.Enums;
using JaldeTix.Models.User;
using JaldeTix.ViewModels;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddAdditionalView : ContentPage
    {
        /// <summary>
        /// Null when BindingContext is not an AddAdditionalViewModel, and every handler below
        /// dereferences it.
        /// </summary>
        AddAdditionalViewModel viewModel => BindingContext as AddAdditionalViewModel;
        public AddAdditionalView()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This task is not awaited, so the selection-mode check runs before loading finishes.
            Task.Run(async () =>
            {
                await viewModel.LoadDataAsync();
            });

            if (Settings.CurrentUser?.UserType is TypeOfUser.Principal)
            {
                contactsCollectionView.SelectionMode = SelectionMode.Single;
            }
        }


        void CollectionView_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            try
            {
                if (viewModel.SelectedContacts == default)
                {
                    viewModel.SelectedContacts = new ObservableCollection<Contact>();
                }

                if (e.CurrentSelection != null)
                {
                    var list = e.CurrentSelection as List<object>;

                    // The list is replaced rather than edited, and any non-Contact item becomes a
                    // null entry.
                    viewModel.SelectedContacts = new ObservableCollection<Contact>(list.Select(a => a as Contact));
                }

                // The empty view shows whenever the selection holds nothing, including after the
                // last contact is removed.
                if (viewModel.SelectedContacts != null && viewModel.SelectedContacts.Any())
                {
                    viewModel.IsVisibleEmptyView = false;
                }
                else
                {
                    viewModel.IsVisibleEmptyView = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void removeItem(System.Object sender, System.EventArgs e)
        {
            try
            {
                // A tap whose parameter is not a Contact yields null and is ignored.
                var item = (e as TappedEventArgs).Parameter as Contact;

                if (item == default)
                {
                    return;
                }

                if (viewModel.SelectedContacts != default && viewModel.SelectedContacts.Any())
                {
                    if (viewModel.SelectedContacts.Contains(item))
                    {
                        viewModel.SelectedContacts.Remove(item);

                        // The remaining contacts are copied as objects because UpdateSelectedItems
                        // takes a list of object.
                        var currentselection = new List<object>(viewModel.SelectedContacts);

                        contactsCollectionView.UpdateSelectedItems(currentselection);
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
