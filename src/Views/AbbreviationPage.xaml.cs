/*
 * Loads the page's compiled XAML layout and, when its tap handler runs, sets IsPresented on the
 * application's root page.
 */
using System;
using ImmunoTox.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbbreviationPage : ContentPage {
        public AbbreviationPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Evaluated on each access; the as-cast yields null when the current main page is not a
        /// MainPage.
        /// </summary>
        protected MainPage RootPage => Application.Current.MainPage as MainPage;

        void Hamburger_Tapped(object sender, EventArgs e) {
            RootPage.IsPresented = true;
        }
    }
}
