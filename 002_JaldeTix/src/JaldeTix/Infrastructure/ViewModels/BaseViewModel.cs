/*
 * Base for the view models in this folder: it implements INotifyPropertyChanged, provides
 * SetProperty for backing-field setters, exposes a busy flag and resolves the login service at
 * construction.
 */
using JaldeTix.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JaldeTix.Infrastructure.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        #region Public Properties
        public readonly ILoginService loginService;
        #endregion

        #region Constructor
        public BaseViewModel()
        {
            // Resolved through DependencyService once per instance; the field is readonly, so it
            // cannot be swapped later.
            loginService = DependencyService.Get<ILoginService>();
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region OnPropertyChanged
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the delegate first, so a handler removed between the null check and the call
            // cannot cause a null dereference.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region SetProperty
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // Equal values return false with no event; for example, setting IsBusy to false when
            // it is already false does nothing.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            backingStore = value;
            // The callback runs after the field is written but before PropertyChanged fires.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion

        bool isBusy = false;

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        #region Methods
        public virtual async Task LoadDataAsync()
        {

        }
        #endregion
    }
}
