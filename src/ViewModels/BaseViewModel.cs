/*
 * Base for bindable view models and the menu item. It implements INotifyPropertyChanged and
 * supplies SetProperty, which derived property setters call, along with the shared IsBusy and
 * Title properties.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System;
using System.Collections.Generic;

namespace ImmunoTox.ViewModels {
    public class BaseViewModel : INotifyPropertyChanged {
        private bool isBusy;
        private string title = string.Empty;

        public bool IsBusy {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public string Title {
            get => title;
            set => SetProperty(ref title, value);
        }

        /// <summary>
        /// When the new value equals the stored one under the type's default comparer, SetProperty
        /// returns false and raises nothing. Otherwise it stores the value, runs onChanged, then
        /// raises PropertyChanged with the calling property's name filled in by CallerMemberName.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null) {
            if (EqualityComparer<T>.Default.Equals(backingStore, value)) {
                return false;
            }


            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised with the changed property's name. The null-conditional call below skips raising
        /// it when nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
