/*
 * Shows a title line with the program version and local IP, reads the saved settings, opens the
 * converter that the settings name and then polls it on a periodic timer. Each tick reads the
 * eight channels through one delegate, scales each result, fills a new snapshot table, sends the
 * table as XML to the configured server and shows the values with the server's reply. The settings
 * must be read before the chip is chosen. Initialization must succeed before the timer starts, so
 * a failed read or a failed init leaves only a message on screen and no timer.
 */
using BO;
using MCP;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Windows.Devices.Spi;
using Windows.System.Threading;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace ZalsaTra
{
    /// <summary>
    /// The first page: reads the settings, starts the converter and, every AnalogInterVal ms,
    /// sends a snapshot of its eight channels to the server.
    /// </summary>
    public sealed class MainPage : Page
    {
        private TextBlock _textBlock = new TextBlock();
        private ThreadPoolTimer _timer;

        public MainPage()
        {
            this.Content = this._textBlock;
        }

        protected override async void OnNavigatedTo(NavigationEventArgs e)
        {
            UWPFrameWork.UWPFrameWork uwp = new UWPFrameWork.UWPFrameWork();
            string title = "ZalsaTra " + uwp.GetProgramVersion() + " " + uwp.GetLocalIp();
            this._textBlock.Text = title;

            Automation.Settings settings = new Automation.Settings();
            if (!await settings.ReadAsync())
            {
                this._textBlock.Text = title + Environment.NewLine + "ZalsaTra_setup.txt could not be read";
                return;
            }
            Automation.ItemSettingsModel fields = settings.Fields;

            // Hides which chip was chosen, so the timer body works with either; each call first
            // sets the channel and then reads it.
            Func<int, int> readChannel;
            Task initialized;
            // Chip 1 selects the 12-bit MCP3208; any other value selects the MCP3008, including
            // the 0 that a non-numeric Chip field falls back to.
            if (fields.Chip == 1)
            {
                MCP3208 mcp = new MCP3208();
                initialized = mcp.InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0);
                readChannel = (i) => { mcp.SetChannel(i); return mcp.ReturnResult(); };
            }
            else
            {
                MCP3008 mcp = new MCP3008();
                initialized = mcp.InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0);
                readChannel = (i) => { mcp.SetChannel(i); return mcp.ReturnResult(); };
            }
            // The init task is started above but awaited only here, so an error from opening the
            // device, such as a FormatException, ends up on screen instead of escaping the page.
            try
            {
                await initialized;
            }
            catch (Exception ex)
            {
                this._textBlock.Text = title + Environment.NewLine + ex.Message;
                return;
            }

            bhtaFramework framework = new bhtaFramework();
            Stopwatch sampling = Stopwatch.StartNew();
            // The handler is async void, so the timer never waits for one send to finish before
            // the next tick; the first tick comes one AnalogInterVal after start.
            this._timer = ThreadPoolTimer.CreatePeriodicTimer(async (timer) =>
            {
                DataTable snaps = framework.GetShemaSensorsSnaps();
                string values = "";
                for (int i = 0; i < 8; i++)
                {
                    int result = readChannel(i);
                    // -1 is what ReturnResult gives when the chip was not found; if every channel
                    // gives it, the table stays empty and nothing is sent.
                    if (result == -1)
                        continue;
                    // On an MCP3008, an input of half the reference reads 512, and 512 × 19.53125
                    // is 10000; full scale reads 1023, which gives 19980.46875 and rounds to
                    // 19980.47 with Dekadika 2.
                    double value = Math.Round(result * fields.Calibration, fields.Dekadika);
                    // The values go in the column order of GetShemaSensorsSnaps: Controller, Pin,
                    // ms, Value, RegDateTime; ms counts from the start of sampling, not from this
                    // tick.
                    snaps.Rows.Add(fields.iotName, ((Channel)i).ToString(), sampling.Elapsed.TotalMilliseconds, value, DateTime.Now);
                    values += ((Channel)i).ToString() + " " + value + Environment.NewLine;
                }
                if (snaps.Rows.Count > 0)
                {
                    StringWriter xml = new StringWriter();
                    snaps.WriteXml(xml);
                    string reply = await uwp.SendMessage(xml.ToString(), fields.IP, fields.Port);
                    // The tick runs on a thread-pool thread, so the text block is updated through
                    // the page's dispatcher.
                    await this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => this._textBlock.Text = title + Environment.NewLine + values + reply);
                }
            }, TimeSpan.FromMilliseconds(fields.AnalogInterVal));
        }
    }
}
