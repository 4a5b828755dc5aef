// Stand-in for MwFramework.Controls, the maker's UI controls: the view-model base class.
using Stylet;

namespace MwFramework.Controls.UIControl.ViewModel
{
    public class ViewModelBase : PropertyChangedBase
    {
        public void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
