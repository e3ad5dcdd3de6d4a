/*
 * Collects an email address, sends it through EmailProvider while a loading frame is shown, and on
 * success clears the field and pushes a success page. That page gets CloseSuccess as a callback,
 * which pops back and switches the root page to the reports menu entry.
 */
using System;
using ImmunoTox.Providers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonitorPatientPage : ContentPage
    {
        /// <summary>
        /// Latest text from Email_TextChanged, which is what RequestClicked sends.
        /// </summary>
        string _UserEmail;

        public MonitorPatientPage()
        {
            InitializeComponent();
        }

        private MainPage RootPage => Application.Current.MainPage as MainPage;

        async void RequestClicked(object sender, EventArgs e)
        {
            LoadingFrame.IsVisible = true;

            var success = await EmailProvider.Send(_UserEmail);

            LoadingFrame.IsVisible = false;
            
            if (success)
            {
                TxtEmail.Text = string.Empty;

                await Navigation.PushAsync(new NavigationPage(new MonitorSuccess(CloseSuccess)) { BarTextColor = Constants.TextColor });

            }
        }

        void Email_TextChanged(object sender, TextChangedEventArgs e)
        {
            BtnSignUp.IsEnabled = !string.IsNullOrWhiteSpace(e.NewTextValue) && e.NewTextValue.Contains("@") && e.NewTextValue.Contains(".");
            _UserEmail = e.NewTextValue;
        }

        internal async System.Threading.Tasks.Task CloseSuccess()
        {

            await Navigation.PopAsync();

            // The pop runs first, so the menu switch happens after the success page is off the
            // stack.
            await RootPage.NavigateFromMenu((int)MenuItemType.Reports, false);
        }
    }
}
