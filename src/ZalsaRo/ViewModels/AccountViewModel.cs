/*
 * Reads the user name from the ICredentialsService that DependencyService supplies, and signs out
 * by deleting that service's stored credentials.
 */
using StoreCredentials;
using Xamarin.Forms;

namespace ZalsaRo.ViewModels
{
    public sealed class AccountViewModel
    {
        private ICredentialsService credentials = DependencyService.Get<ICredentialsService>();

        public string UserName => credentials.UserName;

        public void SignOut()
        {
            credentials.DeleteCredentials();
        }
    }
}
