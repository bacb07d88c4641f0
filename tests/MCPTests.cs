/*
 * Tests both converters against the SPI stub, whose inputs come from SPI0_INPUTS. The constructor
 * sets the variable and Dispose clears it, so each test starts with the same eight inputs. The
 * tests cover reading on the channel given at init and on one set later, a chip that is not found,
 * and a chip whose device cannot be opened.
 */
using MCP;
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Devices.Spi;
using Xunit;

namespace Tests
{
    public class MCPTests : IDisposable
    {
        public MCPTests()
        {
            // The inputs are fractions of the reference voltage for CH0 to CH7; the tests read CH0
            // (0.5) and CH6 (0.75).
            Environment.SetEnvironmentVariable("SPI0_INPUTS", "0.5 0.25 1 0 0 0 0.75 0");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SPI0_INPUTS", null);
        }

        [Fact]
        public async Task MCP3008ReadsTheChannelGivenAndTheChannelSet()
        {
            MCP3008 mcp = new MCP3008();
            await mcp.InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0);
            // Init selected CH0, so before any SetChannel the read is 0.5 × 1024 = 512.
            Assert.Equal(512, mcp.ReturnResult());
            mcp.SetChannel(6);
            // 0.75 × 1024 = 768.
            Assert.Equal(768, mcp.ReturnResult());
        }

        [Fact]
        public async Task MCP3208ReadsTheChannelGivenAndTheChannelSet()
        {
            MCP3208 mcp = new MCP3208();
            await mcp.InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0);
            // The 12-bit chip scales by 4096: 0.5 gives 2048, and 0.75 gives 3072 after the switch
            // to CH6.
            Assert.Equal(2048, mcp.ReturnResult());
            mcp.SetChannel(6);
            Assert.Equal(3072, mcp.ReturnResult());
        }

        [Fact]
        public async Task ChipsNotFoundSayIt()
        {
            // With no inputs, the device lookup finds no controller: init does not throw, it
            // prints "Not Found" once per chip, and each read gives -1.
            Environment.SetEnvironmentVariable("SPI0_INPUTS", null);
            TextWriter console = Console.Out;
            StringWriter shown = new StringWriter();
            Console.SetOut(shown);
            try
            {
                MCP3008 mcp3008 = new MCP3008();
                await mcp3008.InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0);
                mcp3008.SetChannel(0);
                MCP3208 mcp3208 = new MCP3208();
                await mcp3208.InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0);
                mcp3208.SetChannel(0);

                Assert.Equal("MCP3008 Not Found" + Environment.NewLine + "MCP3208 Not Found" + Environment.NewLine, shown.ToString());
                Assert.Equal((-1, -1), (mcp3008.ReturnResult(), mcp3208.ReturnResult()));
            }
            finally
            {
                // Console output is restored even when an assert fails, because the tests share
                // the console.
                Console.SetOut(console);
            }
        }

        [Fact]
        public async Task ChipsThatCannotBeOpenedFailTheirInit()
        {
            // The controller is found, but "half" cannot be parsed when the device opens, and
            // InitializeMCP passes the FormatException on.
            Environment.SetEnvironmentVariable("SPI0_INPUTS", "half");
            await Assert.ThrowsAsync<FormatException>(() => new MCP3008().InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0));
            await Assert.ThrowsAsync<FormatException>(() => new MCP3208().InitializeMCP(SerialComunication.SINGLE_ENDED, Channel.CH0, SpiComunication.SPI0, SpiMode.Mode0));
        }
    }
}
