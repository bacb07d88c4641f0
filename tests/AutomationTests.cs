/*
 * Checks the three stored records: settings and defaults saved and read back, settings read from a
 * hand-written file with fallback values, a missing settings file, and recipes created, inserted,
 * found, listed and deleted. Each test starts in an empty local folder.
 */
using BO;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The base class points the local folder at a new temporary folder for each test; the
    /// missing-file test depends on that.
    /// </summary>
    public class AutomationTests : LocalFolder
    {
        [Fact]
        public async Task SettingsSavedAreReadBack()
        {
            Automation.Settings settings = new Automation.Settings();
            settings.Fields = new Automation.ItemSettingsModel { IP = "127.0.0.1", Port = "9000", iotName = "iot1", AnalogInterVal = 250, Calibration = 19.53125, Dekadika = 2, Katofli = 1.5, Chip = 1, Data = 3, Lang = 4 };
            Assert.True(await settings.Save());

            Automation.Settings read = new Automation.Settings();
            Assert.True(await read.ReadAsync());
            Automation.ItemSettingsModel f = read.Fields;
            // All ten fields are compared at once. 19.53125 is exact in binary, so equality on the
            // double survives the text round trip.
            Assert.Equal(("127.0.0.1", "9000", "iot1", 250, 19.53125, 2, 1.5, 1, 3, 4), (f.IP, f.Port, f.iotName, f.AnalogInterVal, f.Calibration, f.Dekadika, f.Katofli, f.Chip, f.Data, f.Lang));
        }

        [Fact]
        public async Task SettingsWithFieldsThatAreNotNumbersReadWithFallbacks()
        {
            // Writes the file directly, bypassing Save, to get ten ';'-separated fields of which
            // the last seven are not numbers.
            StorageFile file = await ApplicationData.Current.LocalFolder.CreateFileAsync("ZalsaTra_setup.txt", CreationCollisionOption.ReplaceExisting);
            File.WriteAllText(file.Path, "10.0.0.9;9000;iot1;a;b;c;d;e;f;g");

            Automation.Settings read = new Automation.Settings();
            Assert.True(await read.ReadAsync());
            Automation.ItemSettingsModel f = read.Fields;
            // Fallbacks are a 100 ms interval, a calibration of 19.53125 and zero for the other
            // numbers; Chip 0 then makes the page use the MCP3008.
            Assert.Equal(("10.0.0.9", "9000", "iot1", 100, 19.53125, 0, 0.0, 0, 0, 0), (f.IP, f.Port, f.iotName, f.AnalogInterVal, f.Calibration, f.Dekadika, f.Katofli, f.Chip, f.Data, f.Lang));
        }

        [Fact]
        public async Task SettingsWithoutTheFileAreNotRead()
        {
            Assert.False(await new Automation.Settings().ReadAsync());
        }

        [Fact]
        public async Task DefaultsSavedAreReadBack()
        {
            Automation.Default defaults = new Automation.Default();
            defaults.Fields = new Automation.ItemDefaultModel { description = "tank", Open = 1, Close = 2, pinA = 3, limitA = 4, pinC = 5, pin1 = 6, limit1 = 6.5, pin2 = 7, limit2 = 7.5, pin3 = 8, limit3 = 8.5, pin4 = 9, limit4 = 9.5 };
            Assert.True(await defaults.Save());

            Automation.Default read = new Automation.Default();
            Assert.True(await read.ReadAsync());
            Automation.ItemDefaultModel f = read.Fields;
            Assert.Equal(("tank", 1, 2, 3, 4, 5), (f.description, f.Open, f.Close, f.pinA, f.limitA, f.pinC));
            Assert.Equal((6, 6.5, 7, 7.5, 8, 8.5, 9, 9.5), (f.pin1, f.limit1, f.pin2, f.limit2, f.pin3, f.limit3, f.pin4, f.limit4));
        }

        [Fact]
        public async Task RecipesAreCreatedInsertedFoundListedAndDeleted()
        {
            Automation.SPrFl recipe = new Automation.SPrFl();
            recipe.Fields = new Automation.ItemSPrFlModel { id = "A", limit1 = "1", limit2 = "2", limit3 = "3", limit4 = "4" };
            // CreateAsync starts the recipe table with A, and InsertAsync then adds B to it.
            Assert.True(await recipe.CreateAsync());
            recipe.Fields = new Automation.ItemSPrFlModel { id = "B", limit1 = "5", limit2 = "6", limit3 = "7", limit4 = "8" };
            Assert.True(await recipe.InsertAsync());

            Automation.SPrFl found = new Automation.SPrFl();
            Assert.True(await found.ReadAsync("B"));
            Assert.Equal(("5", "6", "7", "8"), (found.Fields.limit1, found.Fields.limit2, found.Fields.limit3, found.Fields.limit4));
            // ReadZoomAsync lists the ids in the order they were saved.
            Assert.Equal(new[] { "A", "B" }, (await found.ReadZoomAsync()).Rows.Cast<DataRow>().Select(r => r["id"].ToString()));

            Assert.True(await found.DeleteAsync("A"));
            Assert.Equal(new[] { "B" }, (await found.ReadZoomAsync()).Rows.Cast<DataRow>().Select(r => r["id"].ToString()));

            // A recipe saved twice is deleted twice over; the table, left empty, still takes new recipes.
            Assert.True(await found.InsertAsync());
            // After ReadAsync("B"), the Fields still hold B, so the insert above added a second B
            // row; this single delete removes both, leaving zero rows.
            Assert.True(await found.DeleteAsync("B"));
            Assert.Empty((await found.ReadZoomAsync()).Rows);
            // Only the id is set, so the limits stay null, and the emptied table still accepts the
            // recipe.
            recipe.Fields = new Automation.ItemSPrFlModel { id = "C" };
            Assert.True(await recipe.InsertAsync());
            Assert.Equal(new[] { "C" }, (await found.ReadZoomAsync()).Rows.Cast<DataRow>().Select(r => r["id"].ToString()));
        }
    }
}
