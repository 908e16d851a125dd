/*
 * Base class for view models: NotifyPropertyChanged raises PropertyChanged for a named property,
 * the IsBusy flag notifies on every set, and Rebind and Dispose are empty virtual hooks for
 * subclasses to override.
 */
using System;
using System.ComponentModel;

namespace Messenger.Core
{
    public class BaseViewModel : INotifyPropertyChanged, IDisposable
    {
	    public event PropertyChangedEventHandler PropertyChanged;

	    public void NotifyPropertyChanged(string propertyName)
	    {
	        // Copying the handler to a local first means a subscriber that detaches between the
	        // null check and the call cannot cause a null invocation.
	        var handler = this.PropertyChanged;
	        if (handler != null)
	        {
	            handler(this, new PropertyChangedEventArgs(propertyName));
	        }
	    }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }


	    private bool _IsBusy;

        public virtual void Rebind()
        {
            
        }

        public virtual void Dispose()
        {
            
        }
    }
}
