using JaldeTix.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;

namespace JaldeTix.Views
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[DesignTimeVisible(false)]
	public partial class AddClientFormView : ContentPage
	{
		public AddClientFormView()
		{
			InitializeComponent();
		}
	}
}
