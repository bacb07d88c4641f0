// Stand-in for Windows.Storage (UWP): the app's local folder and its files, over real files.
// LocalFolder is <XDG_DATA_HOME, else ~/.local/share>/<name of the running program's assembly>.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Windows.Storage
{
    public enum CreationCollisionOption
    {
        ReplaceExisting = 1
    }

    public sealed class ApplicationData
    {
        private static ApplicationData _current = new ApplicationData();
        public static ApplicationData Current
        {
            get { return _current; }
        }

        public StorageFolder LocalFolder
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Assembly.GetEntryAssembly().GetName().Name);
                return new StorageFolder(Directory.CreateDirectory(path).FullName);
            }
        }
    }

    public sealed class StorageFolder
    {
        private string _path;

        internal StorageFolder(string path)
        {
            this._path = path;
        }

        /// <summary>
        /// The options argument is ignored and an existing file is always emptied. That matches
        /// ReplaceExisting, but UWP honours its other options, such as FailIfExists and
        /// OpenIfExists, which this enum lacks.
        /// </summary>
        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            string path = Path.Combine(this._path, desiredName);
            File.WriteAllText(path, "");
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string path = Path.Combine(this._path, name);
            if (!File.Exists(path))
                return Task.FromException<StorageFile>(new FileNotFoundException("The system cannot find the file specified.", path));
            return Task.FromResult(new StorageFile(path));
        }
    }

    public sealed class StorageFile
    {
        private string _path;

        internal StorageFile(string path)
        {
            this._path = path;
        }

        public string Path
        {
            get { return this._path; }
        }
    }

    public static class FileIO
    {
        public static Task WriteTextAsync(StorageFile file, string contents)
        {
            return File.WriteAllTextAsync(file.Path, contents);
        }
    }
}
