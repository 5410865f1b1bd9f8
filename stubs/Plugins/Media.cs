// Stand-in for Plugin.Media: the gallery and the camera give the file that the host names in Path;
// there is no camera unless the host sets IsCameraAvailable.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public sealed class MediaImplementation
    {
        public string Path { get; set; }
        public bool IsCameraAvailable { get; set; }
        /// <summary>
        /// Fixed true here; the plugin reports what the device supports.
        /// </summary>
        public bool IsPickPhotoSupported => true;
        public bool IsPickVideoSupported => true;
        public bool IsTakePhotoSupported => true;
        public bool IsTakeVideoSupported => true;

        public Task<MediaFile> PickPhotoAsync() => Give();
        public Task<MediaFile> PickVideoAsync() => Give();
        /// <summary>
        /// The options, SaveToAlbum among them, are ignored here.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Give();
        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options) => Give();

        Task<MediaFile> Give() => Task.FromResult(Path == null ? null : new MediaFile(Path));
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
    }

    public class StoreVideoOptions : StoreCameraMediaOptions { }

    public sealed class MediaFile
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
    }
}
