/*
 * Reads analog conversions from an MCP3008 or MCP3208 converter over a Windows SPI controller.
 * Each class needs InitializeMCP to be awaited first. That call finds the first SPI controller
 * matching the chosen bus name, opens it and stores the channel name. ReturnResult then sends that
 * channel's three-byte command and turns the reply into an integer, and SetChannel can switch the
 * stored channel between reads. Channels are tracked as the string name of a Channel enum member,
 * so the enum names and the switch labels must stay in step.
 */
using System;
using System.Threading.Tasks;
using Windows.UI.Popups;
using Windows.Devices.Enumeration;
using Windows.Devices.Spi;

/*
README:
{1,128,0} MCP3008 - single ended CH0
{1,144,0} MCP3008 - single ended CH1
{1,160,0} MCP3008 - single ended CH2
{1,176,0} MCP3008 - single ended CH3
{1,192,0} MCP3008 - single ended CH4
{1,208,0} MCP3008 - single ended CH5
{1,224,0} MCP3008 - single ended CH6
{1,240,0} MCP3008 - single ended CH7

{6,0,0} MCP3208 - single ended CH0
{6,64,0} MCP3208 - single ended CH1
{6,128,0} MCP3208 - single ended CH2
{6,192,0} MCP3208 - single ended CH3
{7,0,0} MCP3208 - single ended CH4
{7,64,0} MCP3208 - single ended CH5
{7,128,0} MCP3208 - single ended CH6
{7,192,0} MCP3208 - single ended CH7
***/

namespace MCP
{
    public class MCP3008
    {
        /// <summary>
        /// Command frames for single-ended channels 0 to 7, as listed in the README table above;
        /// each is sent unchanged during a three-byte full-duplex transfer.
        /// </summary>
        private byte[] _CH0 = new byte[] { 0x01, 0x80, 0x00 };
        private byte[] _CH1 = new byte[] { 0x01, 0x90, 0x00 };
        private byte[] _CH2 = new byte[] { 0x01, 0xA0, 0x00 };
        private byte[] _CH3 = new byte[] { 0x01, 0xB0, 0x00 };
        private byte[] _CH4 = new byte[] { 0x01, 0xC0, 0x00 };
        private byte[] _CH5 = new byte[] { 0x01, 0xD0, 0x00 };
        private byte[] _CH6 = new byte[] { 0x01, 0xE0, 0x00 };
        private byte[] _CH7 = new byte[] { 0x01, 0xF0, 0x00 };

        /// <summary>
        /// Receive buffer shared by every ReturnResult call and overwritten by each transfer; when
        /// no transfer happens, the previous reply (all zero before the first read) is decoded
        /// again.
        /// </summary>
        private byte[] _DATARECEIVED = new byte[3];

        /// <summary>
        /// Holds a Channel member name such as "CH3"; null or any other text makes ReturnResult
        /// skip the transfer.
        /// </summary>
        public string _CHOICECHANNEL { get; set; }

        public SpiDevice _device { get; set; }
      
        public async Task InitializeMCP(SerialComunication serialcomunication, Channel channel, SpiComunication spicomunication, SpiMode mode)
        {
            try
            {
                var settings = new SpiConnectionSettings((int)spicomunication);
                // Clock in hertz for this converter; the MCP3208 class uses 500000 instead.
                settings.ClockFrequency = 1650000;
                settings.Mode = mode;

                // The enum's name, for example "SPI0", is the controller name passed to the device
                // selector query.
                string aqs = SpiDevice.GetDeviceSelector(spicomunication.ToString());
                var response = await DeviceInformation.FindAllAsync(aqs);
               
                if (response != null && response.Count > 0)
                {
                    // Only the first matching controller is opened, and the channel is stored only
                    // when a controller was found.
                    _device = await SpiDevice.FromIdAsync(response[0].Id, settings);
                    _CHOICECHANNEL = channel.ToString();
                }
                else
                {
                    // With no match, _device keeps its earlier value (null on a new object) and
                    // the task still completes normally, so a later ReturnResult returns -1.
                    await new MessageDialog("MCP3008 Not Found").ShowAsync();
                }                           
            }
            catch (Exception e)
            {
                // Errors from the lookup or from opening the device reach the caller unchanged.
                throw;
            }
        }

        public int ReturnResult()
        {
            try
            {               
                switch (_CHOICECHANNEL)
                {
                    case "CH0":
                        _device.TransferFullDuplex(_CH0, _DATARECEIVED);
                        break;
                    case "CH1":
                        _device.TransferFullDuplex(_CH1, _DATARECEIVED);
                        break;
                    case "CH2":
                        _device.TransferFullDuplex(_CH2, _DATARECEIVED);
                        break;
                    case "CH3":
                        _device.TransferFullDuplex(_CH3, _DATARECEIVED);
                        break;
                    case "CH4":
                        _device.TransferFullDuplex(_CH4, _DATARECEIVED);
                        break;
                    case "CH5":
                        _device.TransferFullDuplex(_CH5, _DATARECEIVED);
                        break;
                    case "CH6":
                        _device.TransferFullDuplex(_CH6, _DATARECEIVED);
                        break;
                    case "CH7":
                        _device.TransferFullDuplex(_CH7, _DATARECEIVED);
                        break;
                }

                // The low two bits of byte 1 become the top of a 10-bit result in the range 0 to
                // 1023; for example, reply bytes 0x02 and 0x10 give (2<<8)+16 = 528.
                return ((_DATARECEIVED[1] & 3) << 8) + (_DATARECEIVED[2]);
            }
            catch
            {
                // Any exception, including a null _device when no controller was found, yields -1,
                // which lies outside the valid result range.
                return -1;
            }
        }        

        /// <summary>
        /// Maps indexes 0 to 7 to the matching Channel name; any other index leaves the current
        /// channel unchanged.
        /// </summary>
        public void SetChannel(int idx_channel)
        {
            switch (idx_channel)
            {
                case 0:         
                    _CHOICECHANNEL = Channel.CH0.ToString();
                    break;
                case 1:
                    _CHOICECHANNEL = Channel.CH1.ToString();
                    break;
                case 2:
                    _CHOICECHANNEL = Channel.CH2.ToString();
                    break;
                case 3:
                    _CHOICECHANNEL = Channel.CH3.ToString();
                    break;
                case 4:
                    _CHOICECHANNEL = Channel.CH4.ToString();
                    break;
                case 5:
                    _CHOICECHANNEL = Channel.CH5.ToString();
                    break;
                case 6:
                    _CHOICECHANNEL = Channel.CH6.ToString();
                    break;
                case 7:
                    _CHOICECHANNEL = Channel.CH7.ToString();
                    break;
                
            }
        }
    }

    public class MCP3208
    {
        /// <summary>
        /// MCP3208 command frames from the README table; channels 4 to 7 differ from 0 to 3 in the
        /// first byte, and the second byte steps by 0x40 within each group.
        /// </summary>
        private byte[] _CH0 = new byte[] { 0x06, 0x00, 0x00 };
        private byte[] _CH1 = new byte[] { 0x06, 0x40, 0x00 };
        private byte[] _CH2 = new byte[] { 0x06, 0x80, 0x00 };
        private byte[] _CH3 = new byte[] { 0x06, 0xC0, 0x00 };
        private byte[] _CH4 = new byte[] { 0x07, 0x00, 0x00 };
        private byte[] _CH5 = new byte[] { 0x07, 0x40, 0x00 };
        private byte[] _CH6 = new byte[] { 0x07, 0x80, 0x00 };
        private byte[] _CH7 = new byte[] { 0x07, 0xC0, 0x00 };

        /// <summary>
        /// Same shared-buffer behaviour as in MCP3008: a skipped transfer re-decodes the previous
        /// reply.
        /// </summary>
        private byte[] _DATARECEIVED = new byte[3];

        public string _CHOICECHANNEL { get; set; }

        public SpiDevice _device { get; set; }  

         public async Task InitializeMCP(SerialComunication serialcomunication, Channel channel, SpiComunication spicomunication, SpiMode mode)
        {
            try
            {
                var settings = new SpiConnectionSettings((int)spicomunication);
                // Slower clock than the MCP3008 class's 1650000 Hz; the chip select and selector
                // handling is otherwise identical.
                settings.ClockFrequency = 500000;
                settings.Mode = mode;

                string aqs = SpiDevice.GetDeviceSelector(spicomunication.ToString());
                var response = await DeviceInformation.FindAllAsync(aqs);
               
                if (response != null && response.Count > 0)
                {
                    _device = await SpiDevice.FromIdAsync(response[0].Id, settings);
                    _CHOICECHANNEL = channel.ToString();
                }
                else
                {
                    // As in MCP3008, a failed lookup leaves _device and _CHOICECHANNEL as they
                    // were.
                    await new MessageDialog("MCP3208 Not Found").ShowAsync();
                }                           
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public int ReturnResult()
        {
            try
            {
                switch (_CHOICECHANNEL)
                {
                    case "CH0":
                        _device.TransferFullDuplex(_CH0, _DATARECEIVED);
                        break;
                    case "CH1":
                        _device.TransferFullDuplex(_CH1, _DATARECEIVED);
                        break;
                    case "CH2":
                        _device.TransferFullDuplex(_CH2, _DATARECEIVED);
                        break;
                    case "CH3":
                        _device.TransferFullDuplex(_CH3, _DATARECEIVED);
                        break;
                    case "CH4":
                        _device.TransferFullDuplex(_CH4, _DATARECEIVED);
                        break;
                    case "CH5":
                        _device.TransferFullDuplex(_CH5, _DATARECEIVED);
                        break;
                    case "CH6":
                        _device.TransferFullDuplex(_CH6, _DATARECEIVED);
                        break;
                    case "CH7":
                        _device.TransferFullDuplex(_CH7, _DATARECEIVED);
                        break;
                }

                // Four bits of byte 1 are kept here, giving a 12-bit result in the range 0 to
                // 4095; for example, reply bytes 0x0A and 0xFF give (10<<8)+255 = 2815.
                return ((_DATARECEIVED[1] & 15) << 8) + (_DATARECEIVED[2]);
            }
            catch
            {
                // -1 marks a failed read, as in MCP3008.
                return -1;
            }
        }      

        /// <summary>
        /// Same index-to-name mapping as MCP3008.SetChannel; it does not talk to the device, so it
        /// takes effect on the next ReturnResult.
        /// </summary>
        public void SetChannel(int idx_channel)
        {              
            switch (idx_channel)
            {
                case 0:
                    _CHOICECHANNEL = Channel.CH0.ToString();
                    break;
                case 1:
                    _CHOICECHANNEL = Channel.CH1.ToString();
                    break;
                case 2:
                    _CHOICECHANNEL = Channel.CH2.ToString();
                    break;
                case 3:
                    _CHOICECHANNEL = Channel.CH3.ToString();
                    break;
                case 4:
                    _CHOICECHANNEL = Channel.CH4.ToString();
                    break;
                case 5:
                    _CHOICECHANNEL = Channel.CH5.ToString();
                    break;
                case 6:
                    _CHOICECHANNEL = Channel.CH6.ToString();
                    break;
                case 7:
                    _CHOICECHANNEL = Channel.CH7.ToString();
                    break;
            }
        }
    }

    public enum SerialComunication
    {
        SINGLE_ENDED,
        DIFFERENTIAL
    }

    /// <summary>
    /// Member names are stored as strings and matched in ReturnResult, so renaming a member breaks
    /// channel selection; the numeric values match the SetChannel indexes.
    /// </summary>
    public enum Channel
    {
        CH0 = 0,
        CH1 = 1,
        CH2 = 2,
        CH3 = 3,
        CH4 = 4,
        CH5 = 5,
        CH6 = 6,
        CH7 = 7
    }

    /// <summary>
    /// Each value serves both as the chip select line number and, by its name, as the bus name in
    /// the device selector.
    /// </summary>
    public enum SpiComunication
    {
        SPI0 = 0,
        SPI1 = 1
    }

}
