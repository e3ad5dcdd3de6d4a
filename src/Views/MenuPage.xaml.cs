/*
 * Side menu page: each tap handler asks the application's main page to navigate to one menu item
 * type. While the menu is visible it also listens to that page's navigation event and highlights
 * the frame for the current section. The event handler is attached in OnAppearing and detached in
 * OnDisappearing.
 */
using System;
using System.ComponentModel;
using ImmunoTox.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views
{
    [DesignTimeVisible(false)]
    public partial class MenuPage : ContentPage
    {
        private readonly Color SelectedColor;

        public MenuPage()
        {
            InitializeComponent();

            // The highlight colour is read once from the application resource "AccentColor" and
            // reused for every highlight.
            SelectedColor = (Color)Application.Current.Resources["AccentColor"];
        }

        /// <summary>
        /// Evaluated on each access, so it follows whatever page is currently the application's
        /// main page; it is null when that page is not a MainPage.
        /// </summary>
        private MainPage RootPage => Application.Current.MainPage as MainPage;

        private async void HomeClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Home, false);
        }

        private async void BrowseClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Browse, false);
        }

        private async void AbbreviationseClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Abbreviations, false);
        }

        private async void AboutClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.About, false);
        }

        private async void MonitorPatientsClicked(object sender, EventArgs e)
        {
            await RootPage.NavigateFromMenu((int)MenuItemType.Monitor, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (RootPage != null)
            {
                // Attaching here and detaching in OnDisappearing keeps one handler attached while
                // the menu is shown, so repeated appearances do not stack handlers.
                RootPage.NavigationOccured += RootPage_NavigationOccured;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (RootPage != null)
            {
                RootPage.NavigationOccured -= RootPage_NavigationOccured;
            }
        }

        private void RootPage_NavigationOccured(object sender, MenuItemType type)
        {
            // At most one frame gets the accent colour. For example, type Browse highlights
            // FrameToxicities and makes the other four transparent, and a type matching none of
            // these five leaves all of them transparent.
            FrameHome.BackgroundColor = type == MenuItemType.Home ? SelectedColor : Color.Transparent;
            FrameToxicities.BackgroundColor = type == MenuItemType.Browse ? SelectedColor : Color.Transparent;
            FrameAbbreviations.BackgroundColor = type == MenuItemType.Abbreviations ? SelectedColor : Color.Transparent;
            FrameAbout.BackgroundColor = type == MenuItemType.About ? SelectedColor : Color.Transparent;
            FrameMonitor.BackgroundColor = type == MenuItemType.Monitor ? SelectedColor : Color.Transparent;
        }
    }
}
