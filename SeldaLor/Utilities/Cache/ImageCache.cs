/*
 * Loads images through its own private FileCache, so its CacheDuration and cached files are
 * managed apart from FileCache.Instance. GetFromCacheAsync reuses or downloads the file, then
 * decodes it into a BitmapImage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.UI.Xaml.Media.Imaging;

namespace SeldaLor.Utilities.Cache
{
    /// <summary>
    /// The file cache for images, handing out the cached file as a bitmap.
    /// </summary>
    internal sealed class ImageCache
    {
        private readonly FileCache _files = new FileCache();

        public static ImageCache Instance { get; } = new ImageCache();

        public TimeSpan CacheDuration
        {
            get => _files.CacheDuration;
            set => _files.CacheDuration = value;
        }

        public Task ClearAsync(TimeSpan duration, string folder, List<string> exclusion)
        {
            return _files.ClearAsync(duration, folder, exclusion);
        }

        public async Task<BitmapImage> GetFromCacheAsync(Uri uri, string folder)
        {
            var file = await _files.GetFromCacheAsync(uri, folder);
            var bitmap = new BitmapImage();
            // The file stream is disposed as soon as SetSourceAsync completes; a download failure
            // in the file cache reaches the caller before any bitmap is made.
            using (var stream = await file.OpenReadAsync())
            {
                await bitmap.SetSourceAsync(stream);
            }

            return bitmap;
        }
    }
}
