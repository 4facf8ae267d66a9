/*
 * Abstract base for a settings screen. It declares commands for subclasses to assign, a session
 * flag that notifies bindings through SetProperty, and a version label built from the installed
 * app's version and build strings.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public abstract class SettingsViewModel : BaseViewModel
    {
        public Command TermsConditionsCommand { get; protected set; }

        public Command FAQsCommand { get; protected set; }

        public Command PrivacyPolicyCommand { get; protected set; }

        public Command SendCommentCommand { get; protected set; }

        public Command LogoutCommand { get; protected set; }

        bool hasActiveSession;
        public bool HasActiveSession
        {
            get { return hasActiveSession; }
            set { SetProperty(ref hasActiveSession, value); }
        }

        public string AppVersion => $"Versión {AppInfo.VersionString} ({AppInfo.BuildString})";
    }
}
