// Stand-in for Windows.Networking, .Sockets and .Connectivity (UWP): host names, a TCP stream socket
// and the machine's network adapters, over System.Net. AsStreamForWrite/AsStreamForRead stand in for
// the System.IO extensions that UWP gives its socket streams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Windows.Networking.Connectivity;
using Windows.Storage.Streams;

namespace Windows.Networking
{
    public sealed class HostName
    {
        private string _canonicalName;
        private IPInformation _ipInformation;

        public HostName(string hostName)
        {
            this._canonicalName = hostName;
        }

        internal HostName(string hostName, IPInformation ipInformation)
        {
            this._canonicalName = hostName;
            this._ipInformation = ipInformation;
        }

        public string CanonicalName
        {
            get { return this._canonicalName; }
        }

        public IPInformation IPInformation
        {
            get { return this._ipInformation; }
        }
    }
}

namespace Windows.Networking.Connectivity
{
    public static class NetworkInformation
    {
        // The adapter with an IPv4 gateway holds the default route.
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(ni => ni.GetIPProperties().GatewayAddresses.Any(g => g.Address.AddressFamily == AddressFamily.InterNetwork));
            return adapter == null ? null : new ConnectionProfile(new NetworkAdapter(adapter));
        }

        public static IReadOnlyList<HostName> GetHostNames()
        {
            List<HostName> hostNames = new List<HostName>();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation address in adapter.GetIPProperties().UnicastAddresses)
                    hostNames.Add(new HostName(address.Address.ToString(), new IPInformation(new NetworkAdapter(adapter))));
            }
            return hostNames;
        }
    }

    public sealed class ConnectionProfile
    {
        private NetworkAdapter _networkAdapter;

        internal ConnectionProfile(NetworkAdapter networkAdapter)
        {
            this._networkAdapter = networkAdapter;
        }

        public NetworkAdapter NetworkAdapter
        {
            get { return this._networkAdapter; }
        }
    }

    public sealed class IPInformation
    {
        private NetworkAdapter _networkAdapter;

        internal IPInformation(NetworkAdapter networkAdapter)
        {
            this._networkAdapter = networkAdapter;
        }

        public NetworkAdapter NetworkAdapter
        {
            get { return this._networkAdapter; }
        }
    }

    public sealed class NetworkAdapter
    {
        private Guid _networkAdapterId;

        // The adapter's name, as a Guid like the ids UWP gives.
        internal NetworkAdapter(NetworkInterface adapter)
        {
            this._networkAdapterId = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(adapter.Id)));
        }

        public Guid NetworkAdapterId
        {
            get { return this._networkAdapterId; }
        }
    }
}

namespace Windows.Storage.Streams
{
    /// <summary>
    /// These interfaces declare no members here, unlike UWP, where IInputStream has ReadAsync and
    /// IOutputStream has WriteAsync and FlushAsync; the only use this stub supports is conversion
    /// to a Stream.
    /// </summary>
    public interface IInputStream
    {
    }

    public interface IOutputStream
    {
    }

    // One end of a StreamSocket's connection, made when it connects.
    internal sealed class SocketStream : IInputStream, IOutputStream
    {
        internal Stream Stream;
    }

    // Disposing it ends only the sending half of the connection, so the reply can still be read.
    internal sealed class SendStream : NetworkStream
    {
        private bool _shutDown;

        public SendStream(Socket socket) : base(socket, FileAccess.Write, false)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !this._shutDown)
            {
                this._shutDown = true;
                this.Socket.Shutdown(SocketShutdown.Send);
            }
            base.Dispose(disposing);
        }
    }
}

namespace Windows.Networking.Sockets
{
    public sealed class StreamSocket : IDisposable
    {
        private TcpClient _client = new TcpClient();
        private SocketStream _outputStream;
        private SocketStream _inputStream;

        public IOutputStream OutputStream
        {
            get { return this._outputStream; }
        }

        public IInputStream InputStream
        {
            get { return this._inputStream; }
        }

        /// <summary>
        /// The service name must be a port number here; any other name fails in int.Parse, unlike
        /// UWP, which also takes service names.
        /// </summary>
        public async Task ConnectAsync(HostName remoteHostName, string remoteServiceName)
        {
            await this._client.ConnectAsync(remoteHostName.CanonicalName, int.Parse(remoteServiceName));
            this._outputStream = new SocketStream { Stream = new SendStream(this._client.Client) };
            this._inputStream = new SocketStream { Stream = new NetworkStream(this._client.Client, FileAccess.Read, false) };
        }

        public void Dispose()
        {
            this._client.Dispose();
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        /// <summary>
        /// Only streams made by StreamSocket convert here; any other IOutputStream fails the cast,
        /// unlike UWP, which wraps any Windows Runtime stream.
        /// </summary>
        public static Stream AsStreamForWrite(this IOutputStream windowsRuntimeStream)
        {
            return ((SocketStream)windowsRuntimeStream).Stream;
        }

        public static Stream AsStreamForRead(this IInputStream windowsRuntimeStream)
        {
            return ((SocketStream)windowsRuntimeStream).Stream;
        }
    }
}
