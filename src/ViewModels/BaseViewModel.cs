/*
 * Base class for the view models. It holds IsBusy and Title and implements INotifyPropertyChanged,
 * with SetProperty writing a backing field and raising PropertyChanged only when the value
 * actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

using MyMaths.Models;
using MyMaths.Services;
using MyMaths.Resources;

namespace MyMaths.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool isBusy = false;

        /// <summary>
        /// Resolved through DependencyService on every read; nothing in this class caches the
        /// instance.
        /// </summary>
        public IDataStore<Equation> DataStore => DependencyService.Get<IDataStore<Equation>>();

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Compares with the type's default equality; an equal value returns false and raises
        /// nothing. Otherwise it stores the value, runs onChanged before PropertyChanged and
        /// returns true. CallerMemberName supplies propertyName when this is called from a property
        /// setter.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            System.Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copies the event to a local first, so a handler removed between the null check and
            // the call cannot cause a null reference.
            var changed = PropertyChanged;
            if (changed == null)
                return;

#pragma warning disable RECS0092 // Convert field reference to property reference
            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
#pragma warning restore RECS0092 // Convert field reference to property reference
        }
        #endregion
    }
}
