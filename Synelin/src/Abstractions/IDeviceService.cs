using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Synelin.Abstractions
{
    /// <summary>
    /// What the app asks of the phone itself; the platform head registers it.
    /// </summary>
    public interface IDeviceService
    {
        bool IsNetworkReachable();

        /// <summary>The phone's position, or null when it is not known.</summary>
        Task<Location> GetCurrentPosition();

        string AppVersion { get; }

        void Vibrate(int seconds);

        /// <summary>Opens the phone's dialer with the number.</summary>
        void OpenDialer(string number);
    }
}
