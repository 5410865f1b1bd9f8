/*
 * Drives the account flows the way a user would: registering, signing in and out, and remembering
 * credentials across starts. Each test starts the app afresh, then types, toggles and clicks
 * controls, and checks the resulting alert lines, the page on top and the users stored on the
 * server.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using ZalsaRo.Pages;

namespace ZalsaRo.Tests
{
    public class AccountTests : AppTests
    {
        /// <summary>
        /// While no credentials are stored, Account opens the sign-in tabs, so each later call also
        /// shows that the user is signed out.
        /// </summary>
        AuthTabPage OpenAuth()
        {
            Click(Top, "Account");
            return Assert.IsType<AuthTabPage>(Top);
        }

        void SignIn(string password, bool rememberMe = true)
        {
            // The first tab holds the sign-in form.
            var page = OpenAuth().Children[0];
            Type(page, "EmailEntry", "jane.doe@example.org");
            Type(page, "PasswordEntry", password);
            // With this switch off, the next start deletes the stored credentials in App.OnStart.
            page.FindByName<Switch>("RememberMeSwitch").IsToggled = rememberMe;
            Click(page, "Sign In");
        }

        [Fact]
        public void RegisterSendsTheFormWithTheDateOfBirthAndRefusesAWeakPassword()
        {
            Start();
            var auth = OpenAuth();
            // The tab change runs through Device.Run so that it happens on the app's main thread.
            Device.Run(() => auth.CurrentPage = auth.Children[1]);
            var page = Assert.IsType<RegisterPage>(auth.CurrentPage);
            Type(page, "FirstNameEntry", "Ion");
            Type(page, "LastNameEntry", "Pop");
            Type(page, "EmailEntry", "ion.pop@example.org");
            // This password fails the app's strength check, so the first Register is refused with
            // the validate-all-fields alert.
            Type(page, "PasswordEntry", "weakpassword");
            page.FindByName<DatePicker>("DobEntry").Date = new DateTime(1991, 5, 4);
            Click(page, "Register");
            Assert.Contains("alert Registration Unsuccessful: Please validate all fields.", Output);

            Type(page, "PasswordEntry", "Strong#2026");
            Click(page, "Register");
            Assert.Contains("alert Registration Successful", Output);
            // The server keeps each registered user, and the picker's date must arrive as a
            // year-month-day string.
            var user = Server.Data["users"].Single(u => (string)u["Email"] == "ion.pop@example.org");
            Assert.Equal("1991-05-04", (string)user["DateOfBirth"]);
        }

        [Fact]
        public void SignInStoresTheUserForTheAccountPageUntilSignOut()
        {
            Start();
            SignIn("Secret#2024");
            Assert.Contains("alert Sign In Successful", Output);
            Assert.IsType<HomePage>(Top);
            // The password must not appear among the app's properties, because CredentialsService
            // keeps it in SecureStorage.
            Assert.DoesNotContain("Password", Application.Current.Properties.Keys);

            Click(Top, "Account");
            var account = Assert.IsType<AccountPage>(Top);
            Assert.Contains(account.Descendants().OfType<Label>(), label => label.Text == "jane.doe@example.org");
            Click(account, "Sign Out");
            Assert.IsType<HomePage>(Top);
            // OpenAuth asserts the sign-in tabs again, which shows that Sign Out deleted the
            // credentials.
            OpenAuth();
        }

        [Fact]
        public void SignInReportsAWrongPasswordAndNoServer()
        {
            Start();
            SignIn("wrong");
            Assert.Contains("alert Sign In Unsuccessful: Username/Password were incorrect.", Output);
            Assert.IsType<AuthTabPage>(Top);

            // Offline points the setting at an address where nothing listens. The URLs are read on
            // every use, so the retried Sign In on the open form reports that the server is
            // unreachable.
            Offline();
            Click(((TabbedPage)Top).Children[0], "Sign In");
            Assert.Contains("alert Sign In Unsuccessful: Unable to contact server...", Output);
        }

        [Fact]
        public void CredentialsStoredWithoutRememberMeAreForgottenAtTheNextStart()
        {
            Start();
            SignIn("Secret#2024", rememberMe: false);
            Click(Top, "Account");
            Assert.IsType<AccountPage>(Top);

            // The second start runs OnStart again. With Remember Me off it deletes the
            // credentials, so Account opens the sign-in tabs instead of the account page.
            Start();
            OpenAuth();
        }
    }
}
