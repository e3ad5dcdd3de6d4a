/*
 * Sets the About page title and exposes a command that opens its string parameter as a URL in the
 * browser through Xamarin.Essentials.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ImmunoTox.ViewModels {
    public class AboutViewModel : BaseViewModel {
        public AboutViewModel() {
            Title = "About";
            OpenWebCommand = new Command<object>(async (param) => await Browser.OpenAsync((string)param));
        }

        public ICommand OpenWebCommand { get; }
    }
}
