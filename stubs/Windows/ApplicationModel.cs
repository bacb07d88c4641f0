// Stand-in for Windows.ApplicationModel and .Activation (UWP): the package's identity, whose version
// is the running program's assembly version, and what the host hands the app at launch and suspend.
using System.Reflection;
using System.Threading;

namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        public static Package Current
        {
            get { return new Package(); }
        }

        public PackageId Id
        {
            get { return new PackageId(); }
        }
    }

    public sealed class PackageId
    {
        public PackageVersion Version
        {
            get
            {
                var version = Assembly.GetEntryAssembly().GetName().Version;
                return new PackageVersion { Major = (ushort)version.Major, Minor = (ushort)version.Minor, Build = (ushort)version.Build, Revision = (ushort)version.Revision };
            }
        }
    }

    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
    }
}

namespace Windows.ApplicationModel
{
    public sealed class SuspendingEventArgs
    {
        private SuspendingOperation _suspendingOperation = new SuspendingOperation();

        public SuspendingOperation SuspendingOperation
        {
            get { return this._suspendingOperation; }
        }
    }

    // The host waits until every deferral taken while suspending is complete.
    public sealed class SuspendingOperation
    {
        internal CountdownEvent Pending = new CountdownEvent(1);

        public SuspendingDeferral GetDeferral()
        {
            this.Pending.AddCount();
            return new SuspendingDeferral(this.Pending);
        }
    }

    public sealed class SuspendingDeferral
    {
        private CountdownEvent _pending;

        internal SuspendingDeferral(CountdownEvent pending)
        {
            this._pending = pending;
        }

        public void Complete()
        {
            this._pending.Signal();
        }
    }
}

namespace Windows.ApplicationModel.Activation
{
    /// <summary>
    /// UWP also defines Running, Suspended and ClosedByUser; only these two are here.
    /// </summary>
    public enum ApplicationExecutionState
    {
        NotRunning = 0,
        Terminated = 3
    }

    public sealed class LaunchActivatedEventArgs
    {
        private string _arguments;

        internal LaunchActivatedEventArgs(string arguments)
        {
            this._arguments = arguments;
        }

        public string Arguments
        {
            get { return this._arguments; }
        }

        public ApplicationExecutionState PreviousExecutionState
        {
            // Fixed in this stub; UWP reports how the app last ended, for example Terminated.
            get { return ApplicationExecutionState.NotRunning; }
        }

        public bool PrelaunchActivated
        {
            // Fixed in this stub; UWP gives true when the app was prelaunched.
            get { return false; }
        }
    }
}
