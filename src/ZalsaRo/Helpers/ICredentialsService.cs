/*
 * The credential operations that App reaches through DependencyService.
 */
namespace StoreCredentials
{
    public interface ICredentialsService
    {
        string UserName { get; }

        void SaveCredentials(string userName, string password);

        void DeleteCredentials();

        bool DoCredentialsExist();
    }
}
