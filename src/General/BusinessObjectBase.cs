/*
 * Base for the model classes: setters pass a property name to OnPropertyChanged, which raises
 * PropertyChanged for any subscribers.
 */
using System.ComponentModel;

namespace AdminLogoObjectService.General {
    public class BusinessObjectBase : INotifyPropertyChanged {
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void OnPropertyChanged(PropertyChangedEventArgs e) {
            // The local copy keeps the null check and the call on the same delegate.
            PropertyChangedEventHandler handler = PropertyChanged;
            if ( handler != null )
                handler(this, e);
        }

        #endregion
    }
}
