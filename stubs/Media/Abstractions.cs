// Stands in for Plugin.Media.Abstractions: the media interface, the photo file handed back and the options the callers set.
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }

        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public enum PhotoSize
    {
        /// <summary>
        /// Only Medium exists here; Plugin.Media also has sizes such as Small, Large and Full.
        /// </summary>
        Medium
    }
}
