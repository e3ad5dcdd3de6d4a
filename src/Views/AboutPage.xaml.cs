/*
 * Builds the About page's XAML layout and, on a hamburger tap, sets IsPresented on the app's root
 * page.
 */
using ImmunoTox.ViewModels;
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views
{
    [DesignTimeVisible(false)]
	public partial class AboutPage : ContentPage
	{
		public AboutPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Null when the application's current main page is not a MainPage.
        /// </summary>
        protected MainPage RootPage => Application.Current.MainPage as MainPage;

        void Hamburger_Tapped(object sender, EventArgs e)
        {
            RootPage.IsPresented = true;
        }
    }
}
