using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LandingPage : ContentPage
	{
		public LandingPage()
		{
			InitializeComponent();

        }

        /// <summary>
        /// Resolves on each access instead of caching, so it follows any later swap of the main
        /// page; it is null when the main page is not a MainPage, and the tap handlers then throw.
        /// </summary>
        protected MainPage RootPage { get => Application.Current.MainPage as MainPage; }

        async void EvaluateToxClicked(object sender, EventArgs e)
        {
            // AddInputValue is opened only when EvaluateToxClicked is attached to some element.
            await RootPage.NavigateFromMenu((int)MenuItemType.AddInputValue, false);
        }

        /// <summary>
        /// The "Evaluate Toxicity" tile is wired to this handler, so it opens AddLabValue.
        /// </summary>
        async void EvaluateLabsClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.AddLabValue, false);
        }

        async void BrowseClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.BrowseToxicities, false);
        }

        async void MonitorPatientsClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.MonitorPatient, false);
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            MonitorPatientsClicked(sender, e);
        }
    }
}
