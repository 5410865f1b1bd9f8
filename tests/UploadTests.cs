/*
 * Checks the upload form: which fields and attachments enable the Upload button, the camera check
 * for live media, the post that carries the file and fields to the server, and the alert for a
 * failed upload. The tests set CrossMedia.Current.Path to the file an attachment yields, or to
 * null for none.
 */
using System;
using System.IO;
using System.Linq;
using Plugin.Media;
using Xamarin.Forms;
using Xunit;
using ZalsaRo.Pages;

namespace ZalsaRo.Tests
{
    public class UploadTests : AppTests
    {
        UploadPage Open()
        {
            Start();
            Click(Top, "Upload");
            return Assert.IsType<UploadPage>(Top);
        }

        /// <summary>
        /// Queues the choice that the attach prompt will take, then opens the prompt.
        /// </summary>
        void Attach(Page page, string source)
        {
            Page.Answers.Enqueue(source);
            Click(page, "Attach");
        }

        static bool CanUpload(Page page) => page.FindByName<Button>("UploadButton").IsEnabled;

        [Fact]
        public void AcceptedUploadPostsTheFileAndTheFields()
        {
            CrossMedia.Current.Path = Path.GetTempFileName();
            File.WriteAllBytes(CrossMedia.Current.Path, new byte[] { 1, 2, 3, 4 });
            var page = Open();
            Attach(page, "Photo");
            Type(page, "NameEntry", "Jane Doe");
            Type(page, "RankEntry", "Captain");
            Type(page, "EmailEntry", "jane.doe@example.org");
            // The editor is focused before typing, as a user would do. The page treats the text
            // "Description" as no description.
            Device.Run(() => page.FindByName<Editor>("DescriptionEntry").Focus());
            Type(page, "DescriptionEntry", "Flooded road");

            Click(page, "Upload");
            Assert.Contains("alert : Upload complete.", Output);
            Assert.IsType<HomePage>(Top);
            var upload = Server.Data["uploads"].Last;
            // The unit was left empty and arrives as an empty string; the other fields arrive as
            // typed.
            Assert.Equal(new[] { "Jane Doe", "Captain", "", "jane.doe@example.org", "Flooded road" },
                new[] { "name", "rank", "unit", "email", "description" }.Select(field => (string)upload[field]));
            // The server stores the received file, and its bytes must match the attached file.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes((string)upload["Path"]));
        }

        [Fact]
        public void UploadNeedsEveryRequirementACameraForLiveMediaAndAServerThatTakesIt()
        {
            CrossMedia.Current.Path = Path.GetTempFileName();
            var page = Open();
            Type(page, "NameEntry", "Jane Doe");
            Type(page, "EmailEntry", "jane.doe@example.org");
            Device.Run(() => page.FindByName<Editor>("DescriptionEntry").Focus());
            Type(page, "DescriptionEntry", "Flooded road");
            // Without an attachment the button stays disabled, even though the other required
            // fields are filled.
            Assert.False(CanUpload(page));

            // Live Video is refused with an alert while no camera is available.
            Attach(page, "Live Video");
            Assert.Contains("alert Access Denied: Unable to access the camera.", Output);
            CrossMedia.Current.IsCameraAvailable = true;
            Attach(page, "Live Video");
            // Clearing the name disables the button, and restoring the name enables it again.
            Type(page, "NameEntry", null);
            Assert.False(CanUpload(page));
            Type(page, "NameEntry", "Jane Doe");
            Assert.True(CanUpload(page));
            // An attach that yields no file drops the earlier attachment.
            CrossMedia.Current.Path = null;
            Attach(page, "Photo");
            Assert.False(CanUpload(page));
            CrossMedia.Current.Path = Path.GetTempFileName();
            Attach(page, "Photo");
            // The text "Description" counts as no description.
            Type(page, "DescriptionEntry", "Description");
            Assert.False(CanUpload(page));
            Type(page, "DescriptionEntry", "Flooded road");

            // Pointing the server at a path it does not serve makes the post fail, so the page
            // reports failure and never completion.
            Environment.SetEnvironmentVariable("ZALSARO_SERVER", Server.Address + "missing");
            Click(page, "Upload");
            Assert.DoesNotContain("Upload complete.", Output);
            Assert.Contains("alert Unsuccessful.: Upload failed.", Output);
        }
    }
}
