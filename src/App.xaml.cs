using System;
using ImmunoTox.Data;
using ImmunoTox.Providers;
using ImmunoTox.Views;
using Xamarin.Forms;

namespace ImmunoTox {
    public partial class App : Application {
        public App() {
            InitializeComponent();

            Database.Create();
            MainPage = new MainPage();
        }

        /// <summary>
        /// Usage is logged under an id made on the first start and kept with the app's properties.
        /// </summary>
        protected override async void OnStart() {
            if (!Properties.TryGetValue("UserId", out var userId)) {
                userId = Guid.NewGuid().ToString();
                Properties["UserId"] = userId;
                await SavePropertiesAsync();
            }
            QueueProvider.SetUserId(Guid.Parse((string)userId));
            await QueueProvider.LogAppStart();
        }
    }
}
