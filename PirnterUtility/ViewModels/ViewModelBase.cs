/*
 * Base for view models that raises PropertyChanged with the given property name; a null name
 * raises nothing.
 */
using System.ComponentModel;

namespace PirnterUtility.ViewModels
{
    internal class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string PropertyName = null)
        {
            if(PropertyName != null)
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
            } 
        }
    }
}
