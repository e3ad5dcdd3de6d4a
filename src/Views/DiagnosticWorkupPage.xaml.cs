/*
 * Modal page listing a toxicity's diagnostic workups that closes when Done is clicked. Each time
 * it appears, it fetches workups by the bound Toxicity's Id into DiagnosticWorkUps, but only while
 * that collection is empty, so later appearances keep loaded items.
 */
using ImmunoTox.Models;
using ImmunoTox.Providers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ImmunoTox.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiagnosticWorkupPage : ContentPage
    {
        public DiagnosticWorkupPage()
        {
            InitializeComponent();
        }

        void OnDoneClicked(object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        protected async override void OnAppearing()
        {
            var viewModel = (Toxicity)BindingContext;
            if(viewModel != null && viewModel.DiagnosticWorkUps.Count == 0)
            {
                // The provider is disposed once the fetched workups are copied in.
                using (var provider = new ToxicityProvider())
                {
                    var result = await provider.GetWorkUpsForToxicity(viewModel.Id);
                    foreach (var workup in result)
                    {
                        viewModel.DiagnosticWorkUps.Add(workup);
                    }
                }
            }
        }
    }
}
