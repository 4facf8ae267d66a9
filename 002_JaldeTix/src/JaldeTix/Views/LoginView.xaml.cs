/*
 * Code-behind of the login page, which switches between an employee form and an additional form as
 * the selected index changes. Index 0 shows the employee form and index 1 shows the additional
 * form. Each switch fades one form out and the other in.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaldeTix.ViewModels;
using JaldeTix.Controls;

namespace JaldeTix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        /// <summary>
        /// Returns null when BindingContext is unset or is not a LoginViewModel.
        /// </summary>
        private LoginViewModel viewModel
        {
            get { return BindingContext as LoginViewModel; }
        }
        /// <summary>
        /// Fade duration in milliseconds.
        /// </summary>
        private uint animationTime = 300;
        public LoginView()
        {
            InitializeComponent();
            additionalForm.IsEnabled = false;
            // This guard matters because the property above can return null.
            if (viewModel != null)
            {
                viewModel.SelectedTabIndex = 0;
            }
            SetSelectedIndex(0);
        }

        private void selectedIndexChanged(object sender, SelectedIndexChangedEventArgs e)
        {
            SetSelectedIndex(e.SelectedIndex);
        }

        /// <summary>
        /// Indices other than 0 and 1 change nothing. FadeTo is not awaited, so IsVisible and
        /// IsEnabled switch at once while the fades run.
        /// </summary>
        private void SetSelectedIndex(int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                additionalForm.FadeTo(0, animationTime, Easing.SinOut); 
                employeeForm.FadeTo(1, animationTime, Easing.SinIn);
                additionalForm.IsEnabled = false;
                additionalForm.IsVisible = false;
                employeeForm.IsEnabled = true;
                employeeForm.IsVisible = true;
            }
            else if (selectedIndex == 1)
            {
                employeeForm.FadeTo(0, animationTime, Easing.SinOut);
                additionalForm.FadeTo(1, animationTime, Easing.SinIn);
                employeeForm.IsEnabled = false;
                employeeForm.IsVisible = false;
                additionalForm.IsEnabled = true;
                additionalForm.IsVisible = true;
            }
        }
    }
}
