/*
 * Runs the built app as a separate process against a local listener and checks the snapshot it
 * sends, and the message it shows when there are no settings. Also checks the GPIO-to-header pin
 * map and the snapshot table's schema. Each app test starts the process itself, and Dispose kills
 * it before the base class deletes the temporary folder.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZalsaTra;

namespace Tests
{
    public class ZalsaTraTests : LocalFolder
    {
        private Process _app;

        // The built program, as a user starts it, with the chip's inputs on SPI0.
        private void StartApp()
        {
            // The child inherits the current environment, including XDG_DATA_HOME, so its local
            // folder is DataHome/ZalsaTra; standard output is redirected so the page's text can be
            // read.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(App).Assembly.Location) { RedirectStandardOutput = true };
            start.Environment["SPI0_INPUTS"] = "0.5 0.25 1 0 0 0 0 0";
            this._app = Process.Start(start);
        }

        /// <summary>
        /// The app keeps polling until killed; waiting for it to exit comes before the base Dispose
        /// deletes the folder it uses.
        /// </summary>
        public override void Dispose()
        {
            this._app.Kill();
            this._app.WaitForExit();
            base.Dispose();
        }

        [Fact]
        public async Task StartedAppSendsSnapshotsOfTheEightChannels()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Directory.CreateDirectory(Path.Combine(this.DataHome, "ZalsaTra"));
            // The fields are IP, port, name, interval, calibration, decimals and then four zeros,
            // so Chip 0 selects the MCP3008.
            File.WriteAllText(Path.Combine(this.DataHome, "ZalsaTra", "ZalsaTra_setup.txt"), "127.0.0.1;" + ((IPEndPoint)listener.LocalEndpoint).Port + ";iot1;100;19.53125;2;0;0;0;0");
            this.StartApp();

            string message;
            // The token stops the wait after 60 s; one ReadLineAsync is enough because each
            // snapshot is sent as a single line ending in <EOF>.
            using (TcpClient client = await listener.AcceptTcpClientAsync(new CancellationTokenSource(TimeSpan.FromSeconds(60)).Token))
            {
                message = await new StreamReader(client.GetStream()).ReadLineAsync();
            }
            listener.Stop();

            DataSet snapshot = new DataSet();
            snapshot.ReadXml(new StringReader(message.Substring(0, message.IndexOf("<EOF>"))));
            DataRow[] rows = snapshot.Tables["SensorsSnaps"].Rows.Cast<DataRow>().ToArray();
            // The MCP3008 values are 0.5 → 512 → 10000, 0.25 → 256 → 5000, and 1 clamped to 1023 →
            // 19980.46875, shown as 19980.47.
            Assert.Equal(new[] { "CH0 10000", "CH1 5000", "CH2 19980.47", "CH3 0", "CH4 0", "CH5 0", "CH6 0", "CH7 0" }, rows.Select(r => r["Pin"] + " " + r["Value"]));
            Assert.All(rows, r => Assert.Equal("iot1", r["Controller"]));
        }

        [Fact]
        public async Task StartedAppWithoutSettingsSaysSo()
        {
            this.StartApp();
            string line = "";
            // The loop ends on the message or on end of output (null), which means the app exited
            // without showing the message; WaitAsync throws after 60 s.
            while (line != null && line != "ZalsaTra_setup.txt could not be read")
                line = await this._app.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(60));
            Assert.NotNull(line);
        }
    }

    public class bhtaFrameworkTests
    {
        [Fact]
        public void ReadPinGivesTheHeaderPinOfEachMappedGpioAnd00ForOthers()
        {
            bhtaFramework framework = new bhtaFramework();
            int[] gpio = { 4, 17, 18, 27, 22, 23, 24, 25, 5, 6, 12, 13, 19, 16, 26, 20, 21, 3 };
            // GPIO 3 is not in the map, so it gives "00".
            Assert.Equal("07 11 12 13 15 16 18 22 29 31 32 33 35 36 37 38 40 00", string.Join(" ", gpio.Select(framework.ReadPin)));
        }

        [Fact]
        public void SnapshotTableHasItsColumnsAndTypes()
        {
            DataTable snaps = new bhtaFramework().GetShemaSensorsSnaps();
            Assert.Equal("SensorsSnaps", snaps.TableName);
            // These are the columns, in the order MainPage fills each row.
            Assert.Equal(new[] { "Controller String", "Pin String", "ms Double", "Value Double", "RegDateTime DateTime" }, snaps.Columns.Cast<DataColumn>().Select(c => c.ColumnName + " " + c.DataType.Name));
        }
    }
}
