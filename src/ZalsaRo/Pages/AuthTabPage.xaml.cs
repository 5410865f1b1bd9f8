/*
 * Tabbed sign-in and register screen; the two child pages are added in code after
 * InitializeComponent, so Sign In is the first tab, and the page reports a view when shown.
 */
using Xamarin.Forms;

namespace ZalsaRo.Pages
{
    public partial class AuthTabPage : TabbedPage
    {
        public AuthTabPage()
        {
            InitializeComponent();

            Children.Add(new SignInPage());
            Children.Add(new RegisterPage());

            BarBackgroundColor = Constants.LORRATIXBlue;
            BackgroundColor = Constants.LORRATIXBlue;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("Auth Page");
        }
    }
}
