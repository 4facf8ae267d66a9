/*
 * Holds shared bindable state for a screen that picks contacts: the full contact list, the chosen
 * subset, the search text and two visibility flags. Each is set through BaseViewModel.SetProperty,
 * so bound views refresh when a property is replaced. Subclasses supply the invitation command and
 * fill the collections.
 */
using Xamarin.Forms;
using System.Collections.ObjectModel;
using JaldeTix.Models.User;
using JaldeTix.Validations;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class AddAdditionalViewModel : BaseViewModel
    {
        #region Private properties
        private ObservableCollection<Contact> myContacts;
        private ObservableCollection<Contact> selectedContacts;
        /// <summary>
        /// Starts true, so the empty view shows until a subclass sets it otherwise.
        /// </summary>
        private bool isVisibleEmptyView = true;
        private string searchText;
        private bool isHavingSearchingResults;
        #endregion

        #region Initial properties
        /// <summary>
        /// Only derived types can assign it; until one does, a bound button has no command.
        /// </summary>
        public Command SendInvitationsCommand { get; protected set; }
        #endregion

        #region Public Properties
        public ObservableCollection<Contact> MyContacts 
        {
            get => myContacts;
            set => SetProperty(ref myContacts, value);
        }

        public ObservableCollection<Contact> SelectedContacts
        {
            get => selectedContacts;
            set => SetProperty(ref selectedContacts, value);
        }

        public bool IsVisibleEmptyView
        {
            get => isVisibleEmptyView;
            set => SetProperty(ref isVisibleEmptyView, value);
        }

        public string SearchText
        {
            get => searchText;
            set => SetProperty(ref searchText, value);
        }

        public bool IsHavingSearchingResults
        {
            get => isHavingSearchingResults;
            set => SetProperty(ref isHavingSearchingResults, value);
        }
        #endregion
    }
}
