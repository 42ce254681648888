using System.ComponentModel;

namespace VideoDownloader.Common.ViewModels
{
    /// <summary>
    /// Base of the view models: notifies the bound view of changed properties
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
