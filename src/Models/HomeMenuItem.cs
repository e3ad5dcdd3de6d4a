/*
 * Menu entry with a MenuItemType id and an IsSelected flag whose setter raises change
 * notifications through BaseViewModel.SetProperty.
 */
using ImmunoTox.ViewModels;

namespace ImmunoTox.Models {
    public class HomeMenuItem : BaseViewModel {
        private bool isSelected;

        public MenuItemType Id { get; set; }

        public bool IsSelected {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }
    }
}
