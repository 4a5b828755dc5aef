// Stand-in for ZallavoFramework.Core, the maker's application framework: the parameter service
// contract and the IoC locator, which hands on to Stylet's so the host registers its services once.
namespace ZallavoFramework.Core.Interfaces
{
    /// <summary>
    /// The host's parameter service.
    /// </summary>
    public interface IParameterManager
    {
    }

    public static class IoC
    {
        public static T Get<T>()
        {
            return Stylet.IoC.Get<T>();
        }
    }
}
