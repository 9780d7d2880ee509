// Stands in for Plugin.Media's CrossMedia: the camera and the gallery wait until the host hands in a photo file (MediaDevice.HandIn).
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public static class MediaDevice
    {
        static readonly object gate = new object();
        static TaskCompletionSource<MediaFile> waiting;

        public static bool Waiting
        {
            get
            {
                lock (gate)
                {
                    return waiting != null;
                }
            }
        }

        public static void HandIn(string path)
        {
            TaskCompletionSource<MediaFile> call;
            lock (gate)
            {
                call = waiting;
                waiting = null;
            }

            call?.SetResult(path != null && File.Exists(path) ? new MediaFile(Path.GetFullPath(path)) : null);
        }

        internal static Task<MediaFile> Wait()
        {
            lock (gate)
            {
                waiting = new TaskCompletionSource<MediaFile>();
                return waiting.Task;
            }
        }
    }

    class MediaImplementation : IMedia
    {
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            // The options are ignored here and the file comes back as handed in; Plugin.Media
            // resizes and compresses it by PhotoSize and CompressionQuality.
            return MediaDevice.Wait();
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return MediaDevice.Wait();
        }
    }
}
