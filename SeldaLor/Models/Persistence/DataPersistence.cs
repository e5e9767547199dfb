using System;
using System.IO;
using SeldaLor.Utilities;

namespace SeldaLor.Models.Persistence
{
    /// <summary>
    /// One record kept as JSON in the app's local folder: read once on first use, written by Save.
    /// Where the app has no package folder, the record lives in memory only.
    /// </summary>
    internal abstract class DataPersistence<T> where T : class, new()
    {
        private readonly string _fileName;
        private T _data;

        protected DataPersistence(string fileName)
        {
            _fileName = fileName;
        }

        public T Data
        {
            get => _data ??= Load();
            set => _data = value;
        }

        private string FilePath
        {
            get
            {
                try
                {
                    return Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Path, _fileName);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        private T Load()
        {
            var path = FilePath;
            return path != null && File.Exists(path) && JsonParseHelper.Deserialize(File.ReadAllText(path), out T value) ? value : new T();
        }

        public void Save()
        {
            var path = FilePath;
            if (path != null && JsonParseHelper.Serialize(Data, out var json))
            {
                File.WriteAllText(path, json);
            }
        }
    }

    internal sealed class AppInfoDataPersistence : DataPersistence<AppInfo>
    {
        public static AppInfoDataPersistence Instance { get; } = new AppInfoDataPersistence();

        private AppInfoDataPersistence() : base("AppInfo.json")
        {
        }
    }

    internal sealed class UserDataPersistence : DataPersistence<UserInfo>
    {
        public static UserDataPersistence Instance { get; } = new UserDataPersistence();

        private UserDataPersistence() : base("UserInfo.json")
        {
        }

        /// <summary>
        /// The player's real-name certification status as the server last reported it.
        /// </summary>
        public string CertificationStatus { get; set; }
    }
}
