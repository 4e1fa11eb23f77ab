using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MicroMvvm
{
    /// <summary>
    /// Base of the view models: SetProperty stores a new value, runs onChanged and raises
    /// PropertyChanged, unless canSet is false or the value is unchanged.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, Action onChanged = null, bool canSet = true, [CallerMemberName] string propertyName = null)
        {
            if (!canSet || EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            onChanged?.Invoke();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
