/*
 * Base class for the app tests. All tests share one server, the app's console lines are captured,
 * and helpers find controls by text or name and fire their events on the app's main thread.
 */
using System;
using System.IO;
using System.Linq;
using Plugin.Media;
using Server;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalsaRo.Tests
{
    // Each test is a new user on a fresh phone: App started as the host example starts it, against the replacement server.
    public abstract class AppTests
    {
        /// <summary>
        /// The server is started once and shared by every test class, so a test that changes its
        /// Data restores it in finally.
        /// </summary>
        protected static readonly ApiServer Server = ApiServer.StartAsync(0).GetAwaiter().GetResult();
        readonly StringWriter output = new StringWriter();
        protected NavigationPage Nav;

        protected AppTests()
        {
            // Constants reads this setting on each use, so every call the app makes goes to this
            // server.
            Environment.SetEnvironmentVariable("ZALSARO_SERVER", Server.Address);
            // The previous test's app may still be current, so its properties are cleared to keep
            // credentials and settings from carrying over. On the first test there is no app yet.
            Application.Current?.Properties.Clear();
            // Queued prompt answers, such as UploadTests' Attach choices, must not leak into the
            // next test.
            Page.Answers.Clear();
            CrossMedia.Current.Path = null;
            CrossMedia.Current.IsCameraAvailable = false;
            // The alert, open, view, badge and share lines that the tests assert on are collected
            // here.
            Console.SetOut(output);
        }

        protected string Output => output.ToString();
        protected Page Top => Nav.CurrentPage;

        protected static void Offline() => Environment.SetEnvironmentVariable("ZALSARO_SERVER", "http://127.0.0.1:1/");

        protected Page Start()
        {
            Nav = (NavigationPage)Phone.Program.Start().MainPage;
            return Top;
        }

        /// <summary>
        /// The click runs on the main thread, which waits for the work the click starts. Only the
        /// first button with that text is clicked.
        /// </summary>
        protected static void Click(Element page, string text) =>
            Device.Run(() => page.Descendants().OfType<Button>().First(b => b.Text == text).SendClicked());

        /// <summary>
        /// The view's first gesture recognizer is taken as its tap recognizer.
        /// </summary>
        protected static void Tap(View view) =>
            Device.Run(() => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view));

        protected static void TapLabel(Element page, string text) => Tap(page.Descendants().OfType<Label>().First(l => l.Text == text));

        protected static string[] Titles(ListView list) =>
            list.TemplatedItems.Select(cell => cell.Descendants().OfType<Label>().First().Text).ToArray();

        protected static void Type(Element page, string entry, string text) => page.FindByName<InputView>(entry).Text = text;
    }
}
