using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ImmunoTox.Models;
using ImmunoTox.Providers;
using ImmunoTox.Views;
using ImmunoTox.ViewModels;

namespace ImmunoTox.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToxicitiesPage : ContentPage
    {
        public readonly ToxicitiesViewModel viewModel;
        public ToxicitiesPage()
        {
            InitializeComponent();

            BindingContext = this.viewModel = new ToxicitiesViewModel();
        }

        /// <summary>
        /// Null when the app's main page is not a MainPage.
        /// </summary>
        protected MainPage RootPage => Application.Current.MainPage as MainPage;

        private void Hamburger_Tapped(object sender, System.EventArgs e)
        {
            RootPage.IsPresented = true;
        }

        async void OnItemSelected(object sender, EventArgs args)
        {
            // sender is the Frame carrying the TapGestureRecognizer, so its BindingContext is the
            // Toxicity bound to that row; the cast throws if the template changes.
            var layout = (BindableObject)sender;
            var item = (Toxicity)layout.BindingContext;
            // reset possible grade because this view could be cached
            item.PossibleGrade = null;

            // build new toxicity page
            var page = new ToxicityPage { BindingContext = item };

            // in a search situation, automatically display more info
            if (viewModel.IsSearching)
            {
                // Must run before PushAsync so the page opens with grades already expanded.
                page.ShowGrades();
            }

            // Logged before navigation, so a selection is recorded even if the push fails.
            QueueProvider.LogToxicitySelected(item.Name);
            await Navigation.PushAsync(page);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Loads only on the first appearance; returning from a detail page keeps the existing
            // list and any search results.
            if (viewModel.Items.Count == 0)
            {
                viewModel.IsBusy = true;
                await viewModel.LoadData();
            }
        }
    }
}
