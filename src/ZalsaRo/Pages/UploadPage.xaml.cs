/*
 * A Xamarin.Forms page that lets the user attach one photo or video and post it with form details
 * to an upload endpoint. Each attach option either picks or captures media and stores the result
 * in the shared file field, replacing any earlier choice. CheckRequirements runs after each attach
 * and each text change, and enables the upload button only when the required fields and a file are
 * present. Uploading asks for consent, builds a multipart form from the file and entries, posts
 * it, then shows the outcome and leaves the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PushNotification.Plugin;
using Plugin.GoogleAnalytics;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalsaRo.Pages
{
	public sealed partial class UploadPage : ContentPage
	{

        public List<string> Uris;
        ObservableCollection<MediaFile> _images;
        MediaFile file;

		public ObservableCollection<MediaFile> Images
		{
			// Creates the collection on first read, so the getter does not return null.
			get { return _images ?? (_images = new ObservableCollection<MediaFile>()); }
            // Raises change notification only when a different instance is assigned.
            set { if (_images != value)
                {
                    _images = value;
                    OnPropertyChanged();  
                }
            }
		}
		public UploadPage()
		{
			InitializeComponent();
			BackgroundColor = Constants.LORRATIXBlue;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so each return to this page is reported as another view.
            GoogleAnalytics.Current.Tracker.SendView("Upload Page");

        }

        async void AttachMediaClicked(object sender, EventArgs e)
        {

            // The switch matches the tapped button's label, and any other result, including null,
            // matches no case.
            var action = await DisplayActionSheet("Attach", "Cancel", null, "Photo", "Live Photo", "Video", "Live Video");


            switch (action)
            {
                case "Photo":
                    await PickPhoto();
                    break;
                case "Live Photo":
                    await TakePhoto();
                    break;
                case "Video":
                    await PickVideo();
                    break;
                case "Live Video":
                    await TakeVideo();
                    break;
                case "Cancel":
                    break;
            }
            // Runs after every branch, including Cancel, because an attach may have set or cleared
            // file.
            CheckRequirements();

        }

        async Task PickPhoto()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("Access Denied", "Unable to access the gallery.", "OK");
                return;
            }


            // Replaces any earlier attachment; a cancelled picker returns null, which
            // CheckRequirements then treats as no file.
            file = await CrossMedia.Current.PickPhotoAsync();

        }

        async Task PickVideo()
        {
            if (!CrossMedia.Current.IsPickVideoSupported)
            {
                await DisplayAlert("Access Denied", "Unable to access the gallery.", "OK");
                return;
            }

            file = await CrossMedia.Current.PickVideoAsync();

        }

        async Task TakePhoto()
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("Access Denied", "Unable to access the camera.", "OK");
                return;
            }

            // SaveToAlbum also keeps the capture in the device album, besides returning it here.
            file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = true,
            });

        }

        async Task TakeVideo()
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
            {
                await DisplayAlert("Access Denied", "Unable to access the camera.", "OK");
                return;
            }

            file = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions
            {
                SaveToAlbum = true,
                
            });
        }

      


        async void UploadClicked(object sender, EventArgs e)
        {
            // Nothing is built or sent unless the user taps Accept.
            var accepted = await DisplayAlert("Warning", "Data rates may apply. By clicking accept you agree to the terms of service.", "Accept", "Cancel");
            if(accepted ==  true)
            {
                var uploadRequest = new MultipartFormDataContent();
               
                // The part and file names are passed with their quote characters included.
                uploadRequest.Add(new StreamContent(file.GetStream()),"\"file\"", "\"image.jpg\"");
                // A null entry is sent as an empty string, so every field is present in the form.
                uploadRequest.Add(new StringContent(NameEntry.Text != null ? NameEntry.Text : ""), "\"name\"");
                uploadRequest.Add(new StringContent(RankEntry.Text != null ? RankEntry.Text : ""), "\"rank\"");
                uploadRequest.Add(new StringContent(UnitEntry.Text != null ? UnitEntry.Text : ""), "\"unit\"");
                uploadRequest.Add(new StringContent(EmailEntry.Text != null ? EmailEntry.Text : ""), "\"email\"");
                uploadRequest.Add(new StringContent(DescriptionEntry.Text != null ? DescriptionEntry.Text : ""), "\"description\"");
                HttpClient client = new HttpClient();

                try
                {
                    // EnsureSuccessStatusCode throws on a non-success status, so server errors
                    // reach the same catch as network failures, and both paths pop the page.
                    var response = await client.PostAsync(Constants.UploadURL, uploadRequest);
                    response.EnsureSuccessStatusCode();
                    await DisplayAlert("", "Upload complete.", "Ok");
                    await Navigation.PopAsync();
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Unsuccessful.", "Upload failed. Please check network connection and try again.", "ok");
                    await Navigation.PopAsync();
                }
            }
        }


        void CheckRequirements()
        {
            // Name and email need only be non-null; description must differ from the placeholder
            // text; a file must be attached.
            if (NameEntry.Text == null || EmailEntry.Text == null || DescriptionEntry.Text == "Description" || file == null)
            {
                UploadButton.IsEnabled = false;
            }
            else
            {
                UploadButton.IsEnabled = true;
            }
        }

        void DescriptionChanged(object sender, EventArgs e)
        {
            // Gray text is treated as the placeholder, so the first change clears it and switches
            // to black before the check runs.
            if (DescriptionEntry.TextColor == Color.Gray)
            {
                DescriptionEntry.Text = "";
                DescriptionEntry.TextColor = Color.Black;
            }
            CheckRequirements();
        }
        void EntryChanged(object sender, TextChangedEventArgs e)
        {
            CheckRequirements();
        }


    }
}
