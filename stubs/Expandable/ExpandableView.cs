// Stand-in for the ExpandableView package, which no registry here serves: a layout that shows its
// primary view, and its secondary view only while it is expanded; a tap on the primary view
// toggles it.
using System;
using Xamarin.Forms;

namespace Expandable {
    public enum ExpandStatus {
        Expanding,
        Expanded,
        Collapsing,
        Collapsed
    }

    public class StatusChangedEventArgs : EventArgs {
        public StatusChangedEventArgs(ExpandStatus status) {
            Status = status;
        }

        public ExpandStatus Status { get; }
    }

    public class ExpandableView : StackLayout {
        readonly TapGestureRecognizer _Tap = new TapGestureRecognizer();
        View _PrimaryView;
        View _SecondaryView;
        bool _IsExpanded;

        public ExpandableView() {
            Spacing = 0;
            _Tap.Tapped += (sender, e) => IsExpanded = !IsExpanded;
        }

        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public View PrimaryView {
            get => _PrimaryView;
            set {
                if (_PrimaryView != null) {
                    _PrimaryView.GestureRecognizers.Remove(_Tap);
                    Children.Remove(_PrimaryView);
                }
                _PrimaryView = value;
                if (value != null) {
                    value.GestureRecognizers.Add(_Tap);
                    Children.Insert(0, value);
                }
            }
        }

        public View SecondaryView {
            get => _SecondaryView;
            set {
                if (_SecondaryView != null) {
                    Children.Remove(_SecondaryView);
                }
                _SecondaryView = value;
                if (value != null) {
                    value.IsVisible = _IsExpanded;
                    Children.Add(value);
                }
            }
        }

        public bool IsExpanded {
            get => _IsExpanded;
            set {
                if (_IsExpanded == value) {
                    return;
                }
                // Expanding and Expanded are raised back to back here, and the secondary view is
                // shown or hidden at once, unlike the package, which animates the secondary view's
                // height between the two.
                StatusChanged?.Invoke(this, new StatusChangedEventArgs(value ? ExpandStatus.Expanding : ExpandStatus.Collapsing));
                _IsExpanded = value;
                if (_SecondaryView != null) {
                    _SecondaryView.IsVisible = value;
                }
                StatusChanged?.Invoke(this, new StatusChangedEventArgs(value ? ExpandStatus.Expanded : ExpandStatus.Collapsed));
            }
        }
    }
}
