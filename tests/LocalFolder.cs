using System;
using System.IO;
using Xunit;

// The tests share environment variables and the console, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Keeps the app's local folder in a new temporary folder for each test.
    /// </summary>
    public abstract class LocalFolder : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own temporary folder.
        /// </summary>
        protected string DataHome = Directory.CreateTempSubdirectory().FullName;

        protected LocalFolder()
        {
            // On Unix, SpecialFolder.LocalApplicationData follows XDG_DATA_HOME, so the app's
            // local folder lands under DataHome.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", this.DataHome);
        }

        public virtual void Dispose()
        {
            // Cleared before the folder is deleted, so nothing later points at a removed path.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Directory.Delete(this.DataHome, true);
        }
    }
}
