/*
 * IsConnected is a snapshot: it stays false until CheckNetworkConnection runs and changes only
 * when that is called again.
 */
using System.Net.NetworkInformation;
using Messenger.Core.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Messenger.Droid.InterfaceImplementation.NetworkConnection))]

namespace Messenger.Droid.InterfaceImplementation
{
    public class NetworkConnection : INetworkConnection
    {
        public bool IsConnected { get; private set; }

        public void CheckNetworkConnection()
        {
            IsConnected = NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
