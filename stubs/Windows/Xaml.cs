// Stand-in for the UWP app host and XAML framework (Windows.UI.Xaml, .Controls, .Navigation and
// Windows.UI.Core): it starts the app, launches it, keeps it running until Ctrl+C or SIGTERM, then
// suspends it. No layout and no drawing: a TextBlock's text is written to standard output.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.UI.Core;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml
{
    public delegate void ApplicationInitializationCallback(ApplicationInitializationCallbackParams p);

    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);

    public sealed class ApplicationInitializationCallbackParams
    {
    }

    public abstract class Application
    {
        private static Application _current;

        protected Application()
        {
            _current = this;
        }

        public event SuspendingEventHandler Suspending;

        // Stands in for the code the XAML compiler makes from App.xaml, which declares nothing.
        protected void InitializeComponent()
        {
        }

        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        public static void Start(ApplicationInitializationCallback callback)
        {
            callback(new ApplicationInitializationCallbackParams());
            Application app = _current;
            using (ManualResetEventSlim stopped = new ManualResetEventSlim())
            {
                Action<PosixSignalContext> stop = (context) =>
                {
                    context.Cancel = true;
                    stopped.Set();
                };
                using (PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
                using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop))
                {
                    // The launch arguments are the command-line arguments joined by single spaces,
                    // so any quoting is lost; UWP instead passes the activation's own argument
                    // string.
                    app.OnLaunched(new LaunchActivatedEventArgs(string.Join(" ", Environment.GetCommandLineArgs().Skip(1))));
                    stopped.Wait();
                }
            }
            SuspendingEventArgs suspending = new SuspendingEventArgs();
            if (app.Suspending != null)
                app.Suspending(app, suspending);
            suspending.SuspendingOperation.Pending.Signal();
            suspending.SuspendingOperation.Pending.Wait();
        }
    }

    public class UIElement
    {
    }

    public sealed class Window
    {
        private static Window _current = new Window();
        private UIElement _content;

        public static Window Current
        {
            get { return _current; }
        }

        public UIElement Content
        {
            get { return this._content; }
            set { this._content = value; }
        }

        /// <summary>
        /// Does nothing here, whereas UWP shows the window and brings it to the front.
        /// </summary>
        public void Activate()
        {
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Frame : UIElement
    {
        private object _content;

        public event NavigationFailedEventHandler NavigationFailed;

        public object Content
        {
            get { return this._content; }
        }

        /// <summary>
        /// Unlike UWP's Frame, this keeps no back stack and has no Navigated event; the new page
        /// simply replaces Content.
        /// </summary>
        public bool Navigate(Type sourcePageType, object parameter)
        {
            Page page;
            try
            {
                page = (Page)Activator.CreateInstance(sourcePageType);
            }
            catch (Exception)
            {
                if (this.NavigationFailed != null)
                    this.NavigationFailed(this, new NavigationFailedEventArgs(sourcePageType));
                return false;
            }
            this._content = page;
            page.OnNavigatedTo(new NavigationEventArgs(parameter));
            return true;
        }
    }

    public class Page : UIElement
    {
        private UIElement _content;
        private CoreDispatcher _dispatcher = new CoreDispatcher();

        public UIElement Content
        {
            get { return this._content; }
            set { this._content = value; }
        }

        public CoreDispatcher Dispatcher
        {
            get { return this._dispatcher; }
        }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }

    public class TextBlock : UIElement
    {
        private string _text = "";

        // Standard output stands in for the screen.
        public string Text
        {
            get { return this._text; }
            set
            {
                this._text = value;
                Console.WriteLine(value);
            }
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationEventArgs
    {
        private object _parameter;

        internal NavigationEventArgs(object parameter)
        {
            this._parameter = parameter;
        }

        public object Parameter
        {
            get { return this._parameter; }
        }
    }

    public sealed class NavigationFailedEventArgs
    {
        private Type _sourcePageType;

        internal NavigationFailedEventArgs(Type sourcePageType)
        {
            this._sourcePageType = sourcePageType;
        }

        public Type SourcePageType
        {
            get { return this._sourcePageType; }
        }
    }
}

namespace Windows.UI.Core
{
    public delegate void DispatchedHandler();

    public enum CoreDispatcherPriority
    {
        Normal = 0
    }

    // Runs each handler in turn, as the one UI thread would.
    public sealed class CoreDispatcher
    {
        private static object _uiThread = new object();

        /// <summary>
        /// The priority is ignored, and the handler runs on the calling thread before this returns,
        /// unlike UWP, which queues it for the UI thread; the lock is static, so handlers from
        /// every page are serialized.
        /// </summary>
        public Task RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            lock (_uiThread)
            {
                agileCallback();
            }
            return Task.CompletedTask;
        }
    }
}
