/*
 * Attaches to a SearchBar and runs its SearchCommand with the new text on every text change, so
 * the list filters while the user types instead of only on submit. The handler is removed on
 * detach, so a detached bar stops triggering the command.
 */
using Xamarin.Forms;

namespace ImmunoTox.ViewModels {
    public class TextChangedBehavior : Behavior<SearchBar> {
        protected override void OnAttachedTo(SearchBar bindable) {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(SearchBar bindable) {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= Bindable_TextChanged;
        }

        /// <summary>
        /// The null-conditional call skips bars that have no SearchCommand bound.
        /// </summary>
        private void Bindable_TextChanged(object sender, TextChangedEventArgs e) {
            var searchBar = (SearchBar)sender;
            searchBar.SearchCommand?.Execute(e.NewTextValue);
        }
    }
}
