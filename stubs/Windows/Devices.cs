// Stand-in for Windows.Devices.Enumeration and Windows.Devices.Spi (UWP): an MCP3008 or MCP3208
// converter wired to the Pi's SPI controller. The controller (SPI0, SPI1) is found only when the
// environment variable SPI0_INPUTS (SPI1_INPUTS) holds the chip's eight analog inputs as fractions
// of its reference voltage, e.g. "0.5 0.25 1 0 0 0 0 0".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Windows.Devices.Enumeration
{
    public sealed class DeviceInformation
    {
        private string _id;

        private DeviceInformation(string id)
        {
            this._id = id;
        }

        public string Id
        {
            get { return this._id; }
        }

        public static Task<IReadOnlyList<DeviceInformation>> FindAllAsync(string aqsFilter)
        {
            List<DeviceInformation> found = new List<DeviceInformation>();
            if (Environment.GetEnvironmentVariable(aqsFilter + "_INPUTS") != null)
                found.Add(new DeviceInformation(aqsFilter));
            return Task.FromResult<IReadOnlyList<DeviceInformation>>(found);
        }
    }
}

namespace Windows.Devices.Spi
{
    public enum SpiMode
    {
        Mode0,
        Mode1,
        Mode2,
        Mode3
    }

    public sealed class SpiConnectionSettings
    {
        public SpiConnectionSettings(int chipSelectLine)
        {
        }

        public int ClockFrequency { get; set; }

        public SpiMode Mode { get; set; }
    }

    public sealed class SpiDevice
    {
        private double[] _inputs;

        private SpiDevice(double[] inputs)
        {
            this._inputs = inputs;
        }

        // The selector is the controller's name, which FindAllAsync looks up.
        public static string GetDeviceSelector(string friendlyName)
        {
            return friendlyName;
        }

        public static Task<SpiDevice> FromIdAsync(string busId, SpiConnectionSettings settings)
        {
            string[] inputs = Environment.GetEnvironmentVariable(busId + "_INPUTS").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return Task.FromResult(new SpiDevice(Array.ConvertAll(inputs, input => double.Parse(input, CultureInfo.InvariantCulture))));
        }

        // MCP3008 frame: 0x01, then SGL/DIFF D2 D1 D0 in the top nibble; the 10-bit result comes back
        // in the low two bits of the second byte and the third.
        // MCP3208 frame: 0x06 or 0x07 (D2 in bit 0), then D1 D0 in the top two bits; the 12-bit result
        // comes back in the low nibble of the second byte and the third.
        public void TransferFullDuplex(byte[] writeBuffer, byte[] readBuffer)
        {
            bool mcp3008 = writeBuffer[0] == 0x01;
            int channel = mcp3008 ? (writeBuffer[1] >> 4) & 7 : ((writeBuffer[0] & 1) << 2) | (writeBuffer[1] >> 6);
            int fullScale = mcp3008 ? 1024 : 4096;
            int value = Math.Clamp((int)(this._inputs[channel] * fullScale), 0, fullScale - 1);
            readBuffer[0] = 0;
            readBuffer[1] = (byte)(value >> 8);
            readBuffer[2] = (byte)value;
        }
    }
}
