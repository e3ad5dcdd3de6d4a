/*
 * Lazily builds one navigation page per menu entry, caches it by the entry's integer id, and shows
 * it as the detail pane or pushes it onto the navigation stack. The constructor seeds the cache
 * with the detail page it starts with, filed under the landing id. NavigateFromMenu asks GetPage
 * for the cached or newly built page, swaps or pushes it, raises NavigationOccured and hides the
 * menu.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using ImmunoTox.Models;
using ImmunoTox.Providers;
using ImmunoTox.ViewModels;
using Xamarin.Forms;

namespace ImmunoTox.Views
{
    [DesignTimeVisible(false)]
    public partial class MainPage : MasterDetailPage
    {
        public delegate void NavigationEventHandler(object sender, MenuItemType type);

        public event NavigationEventHandler NavigationOccured;
        public MainPage()
        {
            InitializeComponent();
            // Keeps the menu pane split beside the detail pane in portrait orientation.
            MasterBehavior = MasterBehavior.SplitOnPortrait;
            MenuPages = new Dictionary<int, NavigationPage>() { { (int)MenuItemType.Landing, (NavigationPage)Detail } };
            ((NavigationPage)Detail).BarTextColor = Constants.TextColor;
        }
        /// <summary>
        /// Keyed by the menu enum cast to int. Each entry is created once, so later visits reuse
        /// the same page and its view model state.
        /// </summary>
        internal Dictionary<int, NavigationPage> MenuPages { get; }

        public async Task NavigateFromMenu(int id, bool push = false)
        {
            var page = await GetPage(id);
            // Picking the entry that is already the detail pane does nothing, so no event is
            // raised and the menu stays as it is.
            if (page != null && Detail != page)
            {
                if (push)
                {
                    await Navigation.PushAsync(page);
                }
                else
                {
                    Detail = page;
                }
                // Only on Android, waits 100 ms before raising the event and closing the menu.
                if (Device.RuntimePlatform == Device.Android)
                    await Task.Delay(100);

                NavigationOccured?.Invoke(this, (MenuItemType)id);
                IsPresented = false;
            }
        }
        private async Task<NavigationPage> GetPage(int id)
        {
            // An id with no matching case below adds nothing, so the lookup at the end throws
            // KeyNotFoundException.
            if (!MenuPages.ContainsKey(id))
            {
                var textColor = Constants.TextColor;
                switch (id)
                {
                    case (int)MenuItemType.Landing:
                        MenuPages.Add(id, new NavigationPage(new LandingPage()) { BarTextColor = textColor });
                        break;
                    case (int)MenuItemType.AddInputValue:
                        var inputViewModel = new InputViewModel();
                        // The view model's data is loaded before the page is built and bound to
                        // it.
                        await inputViewModel.LoadData();
                        MenuPages.Add(id, new NavigationPage(new BasicInputPage() { BindingContext = inputViewModel }) { BarTextColor = textColor });
                        break;
                    case (int)MenuItemType.AddLabValue:
                        // The same page type is used for input values and lab values, and only
                        // IsLab tells them apart.
                        var labViewModel = new InputViewModel()
                        {
                            IsLab = true,
                        }; 
                        await labViewModel.LoadData();
                        MenuPages.Add(id, new NavigationPage(new BasicInputPage() { BindingContext = labViewModel }) { BarTextColor = textColor });
                        break;
                    case (int)MenuItemType.BrowseToxicities:
                        // The log call runs only when this page is first built, not on later
                        // visits to the cached page.
                        QueueProvider.LogBrowse();
                        MenuPages.Add(id, new NavigationPage(new ToxicitiesPage()) { BarTextColor = textColor });
                        break;
                    case (int)MenuItemType.Abbreviations:
                        QueueProvider.LogAbbreviations();
                        var viewModel = new AbbreviationViewModel();
                        await viewModel.LoadData();
                        MenuPages.Add(id, new NavigationPage(new AbbreviationPage { BindingContext = viewModel }) { BarTextColor = textColor });
                        break;
                    case (int)MenuItemType.MonitorPatient:
                        MenuPages.Add(id, new NavigationPage(new MonitorPatientPage()) { BarTextColor = textColor });
                        break;
                    case (int)MenuItemType.About:
                        MenuPages.Add(id, new NavigationPage(new AboutPage()) { BarTextColor = textColor });
                        break;
                }
            }

            return MenuPages[id];
        }
    }
}
