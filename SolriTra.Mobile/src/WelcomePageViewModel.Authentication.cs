using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace SolriTra.Mobile
{
    public partial class WelcomePageViewModel
    {
        /// <summary>
        /// Loads the configuration for the saved token, then lets AppHub start the data load.
        /// </summary>
        async Task<Configuration> OnAuthenticationComplete()
        {
            var configuration = await ConfigurationMediator.GetConfiguration(forceRefresh: true);
            Messenger.Default.Send(new SynchronizedMessage { UpdateType = SynchronizedMessage.SynchronizationType.Online }, MessageTokens.UserAuthenticated);
            return configuration;
        }
    }
}
