/*
 * Stand-in for the Windows app model's ApplicationData, built where no Windows Runtime is present:
 * local settings live in memory for the process, and the local folders are directories under the
 * system's temporary folder. Folder operations that need the Windows Runtime report that it is
 * missing.
 */
using System.Collections.Generic;
using System.IO;
using Windows.Foundation;

namespace Windows.Storage
{
    internal sealed class ApplicationData
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "SeldaLor");

        public static ApplicationData Current { get; } = new ApplicationData();

        public ApplicationDataContainer LocalSettings { get; } = new ApplicationDataContainer();

        public ApplicationDataFolder LocalFolder { get; } = new ApplicationDataFolder(Path.Combine(Root, "LocalState"));

        public ApplicationDataFolder LocalCacheFolder { get; } = new ApplicationDataFolder(Path.Combine(Root, "LocalCache"));
    }

    internal sealed class ApplicationDataContainer
    {
        public IDictionary<string, object> Values { get; } = new Dictionary<string, object>();
    }

    internal sealed class ApplicationDataFolder
    {
        public ApplicationDataFolder(string path)
        {
            Path = Directory.CreateDirectory(path).FullName;
        }

        public string Path { get; }

        public IAsyncOperation<StorageFolder> CreateFolderAsync(string desiredName, CreationCollisionOption options)
        {
            throw new global::System.PlatformNotSupportedException("Storage folders need the Windows Runtime.");
        }
    }
}
