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
            // Menu item 4 is opened only when EvaluateToxClicked is attached to some element.
            await RootPage.NavigateFromMenu(4, false);
        }

        /// <summary>
        /// The "Evaluate Toxicity" tile is wired to this handler, so it opens menu item 5.
        /// </summary>
        async void EvaluateLabsClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu(5, false);
        }

        async void BrowseClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu(1, false);
        }

        async void MonitorPatientsClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu(6, false);
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            MonitorPatientsClicked(sender, e);
        }
    }
}
