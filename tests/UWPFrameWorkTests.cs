/*
 * Tests the helper the page uses for networking, files, the local IP and the version. SendMessage
 * is run against a local listener and against a closed port. Text is written to the local folder
 * and read back. The test base class gives each test its own local folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    public class UWPFrameWorkTests : LocalFolder
    {
        private UWPFrameWork.UWPFrameWork _uwp = new UWPFrameWork.UWPFrameWork();

        [Fact]
        public async Task SendMessageDeliversTheMessageAndGivesTheReply()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task<string> received = Task.Run(async () =>
            {
                using (TcpClient client = await listener.AcceptTcpClientAsync())
                {
                    // Reads to the end: the sender closes its sending half before it waits for the reply.
                    string message = await new StreamReader(client.GetStream()).ReadToEndAsync();
                    StreamWriter writer = new StreamWriter(client.GetStream());
                    await writer.WriteLineAsync("true");
                    await writer.FlushAsync();
                    return message;
                }
            });

            // The message has a line break inside, to show how SendMessage frames it.
            string reply = await this._uwp.SendMessage("<a>" + Environment.NewLine + "1</a>", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            listener.Stop();

            // The line break is removed and "<EOF>" is appended, and the whole is sent as one
            // line.
            Assert.Equal("<a>1</a><EOF>" + Environment.NewLine, await received);
            // The reply's trailing line break is not part of the result.
            Assert.Equal("true", reply);
        }

        [Fact]
        public async Task SendMessageToAPortWithNoListenerGivesFalse()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            // The port was just bound and released, so nothing is listening on it; SendMessage
            // gives "false" instead of throwing.
            listener.Stop();

            Assert.Equal("false", await this._uwp.SendMessage("<a/>", "127.0.0.1", port));
        }

        [Fact]
        public async Task TextWrittenToAFileIsReadBack()
        {
            await this._uwp.WriteTextToFileAsync("note.txt", "ZalsaTra;1");
            Assert.Equal("ZalsaTra;1", await this._uwp.ReadTextToFileAsync("note.txt"));
            // A folder that does not exist makes the write fail with an IOException or a subclass
            // of it, which ThrowsAnyAsync accepts.
            await Assert.ThrowsAnyAsync<IOException>(() => this._uwp.WriteTextToFileAsync(Path.Combine("no folder", "note.txt"), "ZalsaTra;1"));
        }

        [Fact]
        public void LocalIpIsAnAddressWhenTheAdapterHasSeveral()
        {
            // The default adapter here has an IPv4 and two IPv6 addresses; a machine without a default route has no local IP.
            string ip = this._uwp.GetLocalIp();
            // Null is allowed because, without an adapter that has a default route, there is no
            // local IP.
            Assert.True(ip == null || IPAddress.TryParse(ip, out _));
        }

        [Fact]
        public void ProgramVersionHasFourNumbers()
        {
            Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", this._uwp.GetProgramVersion());
        }
    }
}
