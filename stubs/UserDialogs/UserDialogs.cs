// Stand-in for Acr.UserDialogs: Loading sets the phone's loading indicator while the dialog is not disposed;
// alerts and confirmations are put to the user with Phone.Ask (answered from the device); toasts are handed over.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StandIn;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear }

    public interface IProgressDialog : IDisposable
    {
        string Title { get; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
    }

    public static class UserDialogs
    {
        public static void Init(object activity) { }

        public static IUserDialogs Instance { get; set; } = new PhoneDialogs();
    }

    class PhoneDialogs : IUserDialogs
    {
        static readonly List<ProgressDialog> showing = new List<ProgressDialog>();

        class ProgressDialog : IProgressDialog
        {
            public string Title { get; set; }
            public bool IsShowing { get { lock (showing) return showing.Contains(this); } }

            public void Show() { lock (showing) { showing.Remove(this); showing.Add(this); Update(); } }

            public void Hide() { lock (showing) { showing.Remove(this); Update(); } }

            public void Dispose() => Hide();

            static void Update() => Phone.Loading = showing.Count == 0 ? null : showing.Last().Title ?? "";
        }

        /// <summary>
        /// The onCancel, cancelText and maskType arguments are ignored here, so no cancel button
        /// ever runs onCancel, unlike the library's loading dialog, which offers one.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog { Title = title };
            if (show) dialog.Show();
            return dialog;
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            _ = Phone.Ask(title, message, okText ?? "OK");
            return new Nothing();
        }

        public Task AlertAsync(string message, string title = null, string okText = null) => Phone.Ask(title, message, okText ?? "OK");

        public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            okText = okText ?? "OK";
            return await Phone.Ask(title, message, okText, cancelText ?? "Cancel") == okText;
        }

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            Phone.Hand("toast " + title);
            return new Nothing();
        }

        /// <summary>
        /// Disposing what Alert or Toast returns does nothing in this stub, and Toast ignores
        /// dismissTimer; in the library, disposing the result dismisses the shown dialog or toast.
        /// </summary>
        class Nothing : IDisposable { public void Dispose() { } }
    }
}
