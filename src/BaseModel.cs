/*
 * Abstract base for models that holds an integer Id and raises PropertyChanged through
 * OnPropertyChanged, which subclasses call from their own setters.
 */
using System.ComponentModel;

namespace Metroclass
{
    public abstract class BaseModel : IBaseModel, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int id;
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id == value)
                    return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        protected void OnPropertyChanged(string propName)
        {
            // Copying the event to a local keeps the null check and the call on the same delegate
            // if a subscriber detaches in between.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propName));
        }
    }
}
