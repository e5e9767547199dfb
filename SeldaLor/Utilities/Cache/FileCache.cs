/*
 * Caches files fetched over HTTP in a named subfolder of the app's local cache folder, storing
 * each URI under the hex SHA-256 of its text. GetFromCacheAsync returns the stored file while its
 * modified time is within CacheDuration; otherwise it downloads the file again and overwrites it.
 * ClearAsync prunes a folder by modified time. A folder is created the first time either method
 * uses it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;

namespace SeldaLor.Utilities.Cache
{
    /// <summary>
    /// Keeps downloaded files in a folder of the app's local cache, named by a hash of their URI,
    /// and downloads a file again once it is older than CacheDuration.
    /// </summary>
    internal class FileCache
    {
        /// <summary>
        /// One client is shared by every FileCache instance, including the one ImageCache keeps.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public static FileCache Instance { get; } = new FileCache();

        /// <summary>
        /// Checked against the file's DateModified; with the default of seven days, a file written
        /// eight days ago is downloaded again.
        /// </summary>
        public TimeSpan CacheDuration { get; set; } = TimeSpan.FromDays(7);

        /// <summary>
        /// Deletes the folder's files older than the duration, except those named in the exclusion
        /// list.
        /// </summary>
        public async Task ClearAsync(TimeSpan duration, string folder, List<string> exclusion)
        {
            var storageFolder = await GetFolderAsync(folder);
            foreach (var file in await storageFolder.GetFilesAsync())
            {
                // Files are stored under hashed names, so the exclusion list must hold those
                // hashed names; a null list throws.
                if (exclusion.Contains(file.Name))
                {
                    continue;
                }

                var properties = await file.GetBasicPropertiesAsync();
                // The age test is strict, so a file exactly one duration old is kept.
                if (DateTimeOffset.Now - properties.DateModified > duration)
                {
                    await file.DeleteAsync();
                }
            }
        }

        public async Task<StorageFile> GetFromCacheAsync(Uri uri, string folder)
        {
            var storageFolder = await GetFolderAsync(folder);
            var name = GetFileName(uri);
            if (await storageFolder.TryGetItemAsync(name) is StorageFile cached)
            {
                var properties = await cached.GetBasicPropertiesAsync();
                if (DateTimeOffset.Now - properties.DateModified <= CacheDuration)
                {
                    return cached;
                }
            }

            // A failed download throws out of this method before anything is written, leaving any
            // stale copy in place.
            var bytes = await Client.GetByteArrayAsync(uri);
            // ReplaceExisting writes the fresh bytes over the stale copy under the same hashed
            // name.
            var file = await storageFolder.CreateFileAsync(name, CreationCollisionOption.ReplaceExisting);
            await FileIO.WriteBytesAsync(file, bytes);
            return file;
        }

        private static async Task<StorageFolder> GetFolderAsync(string folder)
        {
            return await ApplicationData.Current.LocalCacheFolder.CreateFolderAsync(folder, CreationCollisionOption.OpenIfExists);
        }

        private static string GetFileName(Uri uri)
        {
            using (var sha = SHA256.Create())
            {
                // Convert.ToHexString gives 64 uppercase hex characters, a fixed-length name that
                // is safe to use in a file system.
                return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(uri.ToString())));
            }
        }
    }
}
