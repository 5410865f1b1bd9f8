/*
 * Stores the signed-in user in two places: the name in the app's properties and the password in
 * SecureStorage. App registers the service, and callers reach it through ICredentialsService.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace StoreCredentials
{
    public class CredentialsService : ICredentialsService
    {
        private const string UserNameKey = "UserName";
        private const string PasswordKey = "Password";

        private static IDictionary<string, object> Properties => Application.Current.Properties;

        public string UserName => Properties.ContainsKey(UserNameKey) ? (string)Properties[UserNameKey] : null;

        public void SaveCredentials(string userName, string password)
        {
            Properties[UserNameKey] = userName;
            SecureStorage.SetAsync(PasswordKey, password).Wait();
        }

        public void DeleteCredentials()
        {
            Properties.Remove(UserNameKey);
            SecureStorage.Remove(PasswordKey);
        }

        public bool DoCredentialsExist()
        {
            // Both parts must exist; a name without a password counts as no credentials.
            return Properties.ContainsKey(UserNameKey) && SecureStorage.GetAsync(PasswordKey).Result != null;
        }
    }
}
