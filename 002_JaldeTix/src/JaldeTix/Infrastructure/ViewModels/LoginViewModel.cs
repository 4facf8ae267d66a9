/*
 * Holds login form state: the selected tab, whether the client tab is enabled, four validatable
 * text inputs, the user type and a client-login flag, plus back and login commands. Only derived
 * classes assign the commands. The tab index starts at 0, and the inputs stay null until created.
 */
using JaldeTix.Helpers;
using JaldeTix.Models.User;
using JaldeTix.Models.User.Login;
using JaldeTix.Services.MaxiErp;
using JaldeTix.Validations;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class LoginViewModel : BaseViewModel
    {
        public Command GoBackCommand { get; protected set; }
        public Command LoginCommand { get; protected set; }

        int _selectedTabIndex;
        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => SetProperty(ref _selectedTabIndex, value);
        }



        /// <summary>
        /// Only field here with a non-default starting value, so the client tab starts enabled
        /// until something sets this to false.
        /// </summary>
        bool _isEnabledClientTab = true;
        public bool IsEnabledClientTab
        {
            get => _isEnabledClientTab;
            set => SetProperty(ref _isEnabledClientTab, value);
        }
        /// <summary>
        /// Several inputs are named for two alternatives: employee or client number, RFC or phone,
        /// RFC or client principal. Which one a field holds is decided by the code that reads it,
        /// not here.
        /// </summary>
        ValidatableObject<string> _employeeOrClientNumber;
        public ValidatableObject<string> EmployeeOrClientNumber
        {
            get => _employeeOrClientNumber;
            set => SetProperty(ref _employeeOrClientNumber, value);
        }

        ValidatableObject<string> _rfcOrPhone;
        public ValidatableObject<string> RFCOrPhone
        {
            get => _rfcOrPhone;
            set => SetProperty(ref _rfcOrPhone, value);
        }

        ValidatableObject<string> _additionalPhone;
        public ValidatableObject<string> AdditionalPhone
        {
            get => _additionalPhone;
            set => SetProperty(ref _additionalPhone, value);
        }

        ValidatableObject<string> _rfcOrClientPrincipal;
        public ValidatableObject<string> RFCOrClientPrincipal
        {
            get => _rfcOrClientPrincipal;
            set => SetProperty(ref _rfcOrClientPrincipal, value);
        }

        string userType;
        public string UserType
        {
            get => userType;
            set => SetProperty(ref userType, value);
        }

        /// <summary>
        /// Independent of SelectedTabIndex; nothing here keeps the two in step.
        /// </summary>
        bool loginAsClient;
        public bool LoginAsClient
        {
            get => loginAsClient;
            set => SetProperty(ref loginAsClient, value);
        }
    }
}
