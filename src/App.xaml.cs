using ImmunoTox.Data;
using ImmunoTox.Views;
using Xamarin.Forms;

namespace ImmunoTox {
    public partial class App : Application {
        public App() {
            InitializeComponent();

            Database.Create();
            MainPage = new MainPage();
        }
    }
}
