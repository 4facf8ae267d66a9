/*
 * Holds the bindable fields of a shorter client detail form in which all five inputs (zip code,
 * name, last name, phone and email) are ValidatableObject wrappers. Each setter uses SetProperty,
 * so a notification fires only when a wrapper is replaced, and a subclass assigns the submit
 * command.
 */
using JaldeTix.Helpers;
using JaldeTix.Validations;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class AddClienteDetalleFormViewModel : BaseViewModel
    {
        #region Private properties
        private ValidatableObject<string> zipcode;
        private ValidatableObject<string> name;
        private ValidatableObject<string> lastName;
        private ValidatableObject<string> clientPhone;
        private ValidatableObject<string> email;
		#endregion

		#region Initial properties
		/// <summary>
		/// Protected setter: it stays null unless a derived class assigns it, so the form has no
		/// submit action by default.
		/// </summary>
		public Command SendRequestCommand { get; protected set; }
		#endregion

		#region Public Properties
		public ValidatableObject<string> Zipcode
        {
            get => zipcode;
            set => SetProperty(ref zipcode, value);
        }

        public ValidatableObject<string> Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        public ValidatableObject<string> LastName
        {
            get => lastName;
            set => SetProperty(ref lastName, value);
        }

        public ValidatableObject<string> ClientPhone
        {
            get => clientPhone;
            set => SetProperty(ref clientPhone, value);
        }

        public ValidatableObject<string> Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }
        #endregion
    }
}
