// Stand-in for FFImageLoading (+ .Forms, .Forms.Platform, .Config, .Work, .Transformations): CachedImage is an image
// view keeping its source and placeholders (no drawing); ImageService really downloads images with HttpClient and
// keeps their bytes in a memory cache.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using FFImageLoading.Config;
using FFImageLoading.Work;
using StandIn;
using Xamarin.Forms;

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public HttpClient HttpClient { get; set; }
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation { }

    public class TaskParameter
    {
        internal TaskParameter(ImageService service, string url) { Service = service; Url = url; }
        internal ImageService Service { get; }
        public string Url { get; }
        public bool IsPreload { get; internal set; }
    }
}

namespace FFImageLoading
{
    public interface IImageService
    {
        void Initialize(Configuration configuration);
        TaskParameter LoadUrl(string url);
    }

    public class ImageService : IImageService
    {
        static readonly HttpClient defaultClient = new HttpClient();
        /// <summary>
        /// Downloaded bytes stay here for the life of the service with no size limit or eviction,
        /// and nothing is written to disk, unlike the library's bounded memory and disk caches.
        /// </summary>
        readonly ConcurrentDictionary<string, byte[]> cache = new ConcurrentDictionary<string, byte[]>();
        Configuration config = new Configuration();

        public static IImageService Instance { get; } = new ImageService();

        public void Initialize(Configuration configuration) => config = configuration ?? new Configuration();

        public TaskParameter LoadUrl(string url) => new TaskParameter(this, url);

        internal async Task<byte[]> GetBytesAsync(string url)
        {
            if (cache.TryGetValue(url, out var bytes)) return bytes;
            using (Phone.Busy())
                bytes = await (config.HttpClient ?? defaultClient).GetByteArrayAsync(url).ConfigureAwait(false);
            cache[url] = bytes;
            return bytes;
        }
    }

    public static class TaskParameterExtensions
    {
        public static TaskParameter Preload(this TaskParameter parameters)
        {
            parameters.IsPreload = true;
            return parameters;
        }

        public static Task RunAsync(this TaskParameter parameters) => parameters.Service.GetBytesAsync(parameters.Url);
    }

    // The downloaded bytes as they came (no re-encoding here).
    public static class TaskParameterPlatformExtensions
    {
        public static async Task<Stream> AsPNGStreamAsync(this TaskParameter parameters) =>
            new MemoryStream(await parameters.Service.GetBytesAsync(parameters.Url));
    }

    public static class StreamExtensions
    {
        public static byte[] ToByteArray(this Stream stream)
        {
            if (stream is MemoryStream ms) return ms.ToArray();
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Degrees and Resize are only stored, and no rotation is applied to any image in this stub,
    /// unlike the library's transformation.
    /// </summary>
    public class RotateTransformation : ITransformation
    {
        public double Degrees { get; set; }
        public bool Resize { get; set; }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// The body is empty in this stub, unlike the library, where this call registers the
        /// CachedImage renderer with the platform.
        /// </summary>
        public static void Init(bool? enableFastRenderer) { }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty ErrorPlaceholderProperty = BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty RetryCountProperty = BindableProperty.Create(nameof(RetryCount), typeof(int), typeof(CachedImage));
        public static readonly BindableProperty BitmapOptimizationsProperty = BindableProperty.Create(nameof(BitmapOptimizations), typeof(bool), typeof(CachedImage));

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
        public ImageSource ErrorPlaceholder { get => (ImageSource)GetValue(ErrorPlaceholderProperty); set => SetValue(ErrorPlaceholderProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public int RetryCount { get => (int)GetValue(RetryCountProperty); set => SetValue(RetryCountProperty, value); }
        public bool BitmapOptimizations { get => (bool)GetValue(BitmapOptimizationsProperty); set => SetValue(BitmapOptimizationsProperty, value); }
        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();

        // Nothing is drawn here: reloading tells listeners the source is to be shown again.
        public void ReloadImage() => OnPropertyChanged(nameof(Source));
    }
}
