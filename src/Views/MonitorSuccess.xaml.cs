/*
 * A page whose close button awaits an async callback supplied at construction, leaving the creator
 * to decide how to dismiss it.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonitorSuccess : ContentPage
    {
        private readonly Func<Task> _CloseSuccess;
        public MonitorSuccess(Func<Task> closeSuccess)
        {
            InitializeComponent();

            _CloseSuccess = closeSuccess;
        }

        async void CloseClicked(object sender, EventArgs e)
        {
            // With a null callback, the close button does nothing.
            if (_CloseSuccess != null)
                await _CloseSuccess();
        }
    }
}
