/*
 * Tests for the apartment extractors, run on 1083/13 and 1083/15 XML exports, on 1784/3 and 1784/4
 * "vpe" arrays, on 1083/48 "ui" JSON and on e-cards module arrays. Each test writes its input into
 * a temporary directory of its own. It then runs ExtractionManager end to end, or an extractor
 * directly, and checks the output text, the records or the error string. xUnit builds a new
 * instance for every test, so the constructor and Dispose give each test a fresh directory and
 * remove it with everything written there.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ApartmentsExtractor.Extraction;
using Newtonsoft.Json.Linq;
using Xunit;

public class ExtractionTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "ae-" + Guid.NewGuid().ToString("N"));
    public ExtractionTests() { Directory.CreateDirectory(dir); }
    public void Dispose() { Directory.Delete(dir, true); }

    /// <summary>
    /// Returns the full path, so callers can pass it straight to ExtractionManager as the input
    /// file.
    /// </summary>
    string Write(string name, string text) { var p = Path.Combine(dir, name); File.WriteAllText(p, text); return p; }

    /// <summary>
    /// Two users: ROSSI at 1005 is expected as column 1, apartment 5, and BIG's 45300 is expected
    /// to be clamped.
    /// </summary>
    static string Users(string model) =>
        "<config devicemodel=\"" + model + "\"><users><user><username>ROSSI</username><logiccode>101</logiccode>" +
        "<physiccode>1005</physiccode></user><user><username>BIG</username><logiccode>9</logiccode><physiccode>45300</physiccode></user></users></config>";

    // slots: (btn1, btn2, first, last); byte 35 is the panel type
    static string Vpe(int panelType, params (int, int, string, string)[] slots)
    {
        // Fields start at 36 (slot i uses bytes 36+3i+1 and 36+3i+2) and 0xAA (slot i uses 64
        // bytes, first name then last name). Names are UTF-16, so each one must stay within 16
        // characters to fit its 32 bytes. For slot 2, for example, the first name starts at
        // 170+128 = 298.
        var d = new int[2218]; d[35] = panelType;
        for (int i = 0; i < 32; i++) d[36 + 3 * i + 1] = 40; // empty slot: column out of range
        // Only the slots passed in get real buttons and names; every later slot keeps the
        // out-of-range column.
        for (int i = 0; i < slots.Length; i++)
        {
            d[36 + 3 * i + 1] = slots[i].Item1; d[36 + 3 * i + 2] = slots[i].Item2;
            var f = Encoding.Unicode.GetBytes(slots[i].Item3); var l = Encoding.Unicode.GetBytes(slots[i].Item4);
            for (int j = 0; j < f.Length; j++) d[0xAA + 64 * i + j] = f[j];
            for (int j = 0; j < l.Length; j++) d[0xAA + 64 * i + 32 + j] = l[j];
        }
        // The array is written as strings, so the vpe parser is expected to accept numbers written
        // as strings.
        return new JObject { ["vpe"] = new JArray(d.Select(x => x.ToString())) }.ToString();
    }

    string Run(string input, string type, string format = "csv")
    {
        string output = Path.Combine(dir, "out." + format), error;
        // The error text becomes the assertion message, so a failed run shows why it failed.
        Assert.True(new ExtractionManager(input, output, type, format, "APT").process(out error), error);
        return File.ReadAllText(output);
    }

    [Theory]
    [InlineData("1083.13", "1083/13")]
    [InlineData("1083.15", "1083/15")]
    public void XmlExportGivesTabSeparatedApartments(string type, string model)
    {
        // 45300 is clamped to column 31, apartment 127
        Assert.Equal("1\t5\tROSSI\t101\n31\t127\tBIG\t9\n", Run(Write("x.xml", Users(model)), type).Replace("\r", ""));
    }

    [Fact]
    public void MikraExportReadsNamesAndButtons_AndThe1784_3HasOnlyFourSlots()
    {
        // The third slot has column 40 and is expected to be skipped. With panel type 85 only the
        // first four slots are read, so "Fifth Slot" is expected only for the 1784.4 with type 88.
        var slots = new[] { (2, 7, "Anna", "Verdi"), (0, 9, "Bo", "X"), (40, 1, "Skip", "Me"), (1, 1, "D", "E"), (3, 3, "Fifth", "Slot") };
        Assert.Equal("2\t7\tAnna Verdi\t\n0\t9\tBo X\t\n1\t1\tD E\t\n", Run(Write("a.json", Vpe(85, slots)), "1784.3").Replace("\r", ""));
        Assert.Contains("Fifth Slot", Run(Write("b.json", Vpe(88, slots)), "1784.4"));
    }

    [Fact]
    public void AlphaUiItemsSkipTheEmptySlotAndBadAddresses_AndJsonOutputHoldsTheRecords()
    {
        // The empty label at 65535 and the non-numeric address "x" are expected to give no record,
        // and 2003 is given as a JSON number rather than a string.
        var input = Write("ui.json", "{\"ui\":[{\"label\":\"ROSSI\",\"address\":\"1005\"},{\"label\":\"\",\"address\":\"65535\"}," +
            "{\"label\":\"BAD\",\"address\":\"x\"},{\"label\":\"VERDI\",\"address\":2003}],\"other\":[]}");
        var records = JArray.Parse(Run(input, "1083.48", "json"));
        Assert.Equal(new[] { "ROSSI", "VERDI" }, records.Select(r => (string)r["aptName"]));
        Assert.Equal(2, (int)records[1]["columnId"]);
        // 2003 is expected to split into column 2 and apartment 3, while physicalAddress keeps the
        // original text.
        Assert.Equal(3, (int)records[1]["aptNumber"]);
        Assert.Equal("2003", (string)records[1]["physicalAddress"]);
    }

    [Fact]
    public void AlphaEditedNamesAreWrittenBackByAddress()
    {
        var x = new AlphaJSONDataExtractor();
        Assert.True(x.loadConfigurationString("{\"ui\":[{\"label\":\"ROSSI\",\"address\":\"1005\"},{\"label\":\"\",\"address\":\"65535\"}]}"));
        Assert.True(x.isValidInput());
        var apts = x.parseConfigurationData();
        // Single also checks that the 65535 item gives no record.
        var rec = Assert.IsType<ExtendedApartmentRecord>(apts.Apartments.Single());
        Assert.Equal(ExtendedApartmentRecord.eDataType.MIXED, rec.dataType);
        rec.line1 = "BIANCHI";
        // The edit reaches the saved JSON only after SetApartments, matched back to the "ui" item
        // by its address.
        x.SetApartments(apts);
        Assert.Equal("BIANCHI", (string)JObject.Parse(x.saveConfigurationString())["ui"][0]["label"]);
    }

    [Theory]
    [InlineData("1083.48", "{\"ui\":{}}")]        // ui is not an array
    [InlineData("1083.48", "not json {")]         // malformed
    [InlineData("1083.13", "<config devicemodel=\"1083/15\"/>")] // another device's export
    [InlineData("1784.4", "{\"vpe\":[\"1\",\"2\"]}")] // wrong vpe size
    public void WrongOrMalformedInputIsReportedNotThrown(string type, string text)
    {
        string error;
        // The expected result is false with one generic message, not an exception.
        Assert.False(new ExtractionManager(Write("in", text), Path.Combine(dir, "o"), type, "csv", "APT").process(out error));
        Assert.Equal("invalid input supplied", error);
    }

    [Fact]
    public void MissingInputUnsupportedTypeAndUnwritableOutputAreReported()
    {
        string error;
        Assert.False(new ExtractionManager(Path.Combine(dir, "none.xml"), Path.Combine(dir, "o"), "1083.13", "csv", "APT").process(out error));
        Assert.Equal("invalid input supplied", error);
        // "1083/13" uses a slash where the supported types use a dot, so only the type is expected
        // to be rejected.
        Assert.False(new ExtractionManager(Write("x.xml", Users("1083/13")), "o", "1083/13", "csv", "APT").process(out error));
        Assert.Equal("1083/13 is an unsupported device type", error);
        // The "no" subdirectory never exists, so writing the output is expected to fail.
        Assert.False(new ExtractionManager(Write("y.xml", Users("1083/13")), Path.Combine(dir, "no", "o"), "1083.13", "json", "APT").process(out error));
        Assert.Equal("failed to write output file", error);
    }

    [Fact]
    public void ECardsModuleParsesAndSavesBackByteForByte()
    {
        var module = new int[1148];
        // Bytes 2 to 4 are expected to give physical address 1005. The door opener "1234" is
        // stored as character codes at 5 to 8, and the UTF-16 name starts at 13.
        module[0] = 0x03; // single button: one key, four lines
        module[2] = 1; module[3] = 5; module[4] = 160;
        var name = Encoding.Unicode.GetBytes("ROSSI");
        for (int i = 0; i < name.Length; i++) module[2 + 3 + 8 + i] = name[i];
        for (int i = 0; i < 4; i++) module[2 + 3 + i] = "1234"[i];
        var json = new JArray(module.Select(b => b.ToString())).ToString();

        var x = new ECardsDataExtractor();
        Assert.True(x.loadConfigurationString(json));
        var rec = (ExtendedApartmentRecord)x.parseConfigurationData().Apartments.Single();
        Assert.Equal(ExtendedApartmentRecord.eDataType.CARDS, rec.dataType);
        Assert.Equal("1005", rec.physicalAddress);
        Assert.Equal("ROSSI", rec.line1);
        Assert.Equal("1234", rec.doorOpener1);
        // Saving must give back the very same 1148 values, untouched bytes included.
        Assert.Equal(module, JArray.Parse(x.saveConfigurationString()).Select(t => (int)t).ToArray());
    }

    [Fact]
    public void ECardsParsedAgainOrLoadedAgainKeepsOneSetOfModules()
    {
        var cards = new int[2 * 1148];
        // The keyboard module is expected to give a service door opener code and no apartment.
        cards[0] = 0x03; cards[1148] = 0x01; // a single button module, then a keyboard module
        var json = new JArray(cards.Select(b => b.ToString())).ToString();
        var x = new ECardsDataExtractor();
        Assert.True(x.loadConfigurationString(json));
        x.parseConfigurationData();
        // Parsing again, and loading the same text again, must not duplicate modules, records,
        // codes or the saved array.
        Assert.Single(x.parseConfigurationData().Apartments);
        Assert.True(x.loadConfigurationString(json));
        Assert.Single(x.parseConfigurationData().Apartments);
        Assert.Single(x.GetServiceDoorOpenerCodes());
        Assert.Equal(cards, JArray.Parse(x.saveConfigurationString()).Select(t => (int)t).ToArray());
    }
}
