/*
 * Exposes whether the network is connected and a method to check it.
 */
namespace Messenger.Core.Interfaces
{
    public interface INetworkConnection
    {
        bool IsConnected { get; }
        void CheckNetworkConnection();
    }
}
