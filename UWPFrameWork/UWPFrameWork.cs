/*
 * Wraps UWP platform services in small stand-alone helpers. They find the IP address of the
 * adapter carrying the internet connection, do a one-shot TCP request and reply, read and write
 * text files in the app's local data folder, and format the package version. The methods share no
 * state, so they can be called in any order. Writing and reading pair only through the filename.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Windows.Networking;
using System.Threading.Tasks;
using Windows.Networking.Connectivity;
using Windows.Networking.Sockets;
using Windows.Storage;

namespace UWPFrameWork
{
    public class UWPFrameWork
    {
        /// <summary>
        /// Gets the local ip.
        /// </summary>
        /// <returns></returns>
        public string GetLocalIp()
        {
            // The profile is null when there is no internet connection, and the null-conditional
            // check then makes the method return null.
            var icp = NetworkInformation.GetInternetConnectionProfile();

            if (icp?.NetworkAdapter == null) return null;
            // Only host names with IP information whose adapter id equals the internet profile's
            // adapter id can match, and the first such one wins.
            var hostname = NetworkInformation.GetHostNames().FirstOrDefault(hn => hn.IPInformation?.NetworkAdapter != null && hn.IPInformation.NetworkAdapter.NetworkAdapterId == icp.NetworkAdapter.NetworkAdapterId);

            return hostname?.CanonicalName;
        }

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="ip">The ip.</param>
        /// <param name="port">The port.</param>
        /// <returns></returns>
        public async Task<string> SendMessage(string msg, string ip, string port)
        {
            string result;
            try
            {
                using (StreamSocket clientSocket = new StreamSocket())
                {
                    HostName            ServerHost = new HostName(ip);
                    await clientSocket.ConnectAsync(ServerHost, port);
                    // Line breaks are removed so the whole message goes out as one line, and
                    // "<EOF>" is appended as an end marker before WriteLineAsync adds the trailing
                    // newline.
                    string message = msg.Replace(Environment.NewLine, "") + "<EOF>";
                    using (Stream streamOut = clientSocket.OutputStream.AsStreamForWrite())
                    {
                        using (StreamWriter writer = new StreamWriter(streamOut))
                        {
                            await writer.WriteLineAsync(message);
                            // The flush pushes buffered text onto the socket before the writer and
                            // its stream are disposed.
                            await writer.FlushAsync();
                        }
                    }
                    using (Stream streamIn = clientSocket.InputStream.AsStreamForRead())
                    {
                        using (StreamReader reader = new StreamReader(streamIn))
                        {
                            // Only the first reply line is returned, and it is null if the server
                            // closes without sending data.
                            result = await reader.ReadLineAsync();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure yields the text "false" instead of an exception, so it looks the
                // same as a server reply of "false".
                result = "false";
            }

            return result;
        }

        /// <summary>
        /// Writes the text to file asynchronous.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="text">The text.</param>
        public async Task WriteTextToFileAsync(string filename, string text)
        {
            StorageFolder storageFolder = ApplicationData.Current.LocalFolder;
            // ReplaceExisting overwrites any earlier file of that name.
            StorageFile sampleFile = await storageFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);

            File.WriteAllText(sampleFile.Path, text);
        }

        /// <summary>
        /// Reads the text to file asynchronous.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        public async Task<string> ReadTextToFileAsync(string filename)
        {
            StorageFolder storageFolder = ApplicationData.Current.LocalFolder;
            // GetFileAsync throws when the file is absent, and nothing here catches it.
            StorageFile sampleFile = await storageFolder.GetFileAsync(filename);

            return File.ReadAllText(sampleFile.Path);
        }

        /// <summary>
        /// Gets the version of the program.
        /// </summary>
        /// <returns>A string containing the version of the program.</returns>
        public string GetProgramVersion()
        {
            var package = Windows.ApplicationModel.Package.Current;
            var packageId = package.Id;
            var version = packageId.Version;

            return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
        }
    }
}
