// Stand-in for Stylet, the MVVM framework (not served by the registry): the change-notification
// base class, the event aggregator contract and the IoC locator that the library calls.
using System;
using System.ComponentModel;

namespace Stylet
{
    /// <summary>
    /// Base for bindable classes; raises PropertyChanged for the named property.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Hands messages to the host's subscribers.
    /// </summary>
    public interface IEventAggregator
    {
        void Publish(object message);
    }

    /// <summary>
    /// Service locator; the host sets GetInstance to its container.
    /// </summary>
    public static class IoC
    {
        public static Func<Type, object> GetInstance;

        public static T Get<T>()
        {
            object service = GetInstance?.Invoke(typeof(T));
            return service is T ? (T)service : default(T);
        }
    }
}
