/*
 * Drives 2Voice remote configuration end to end. Three devices are built in one XmlIpvDocument,
 * and configuration files are written for two of them and served by the in-process GatewayStandIn.
 * Each test fetches a configuration through the shared TwoVoiceRemoteConfigurationManager
 * singleton, edits it in the WinForms editors and sends it back, then reads the gateway's file to
 * see what was stored. The fetch helper fixes the order the manager is used in: open the session,
 * check the status, then ask for the configuration. Private members are reached by reflection in
 * several places, so renaming them breaks these tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ApartmentsExtractor.Extraction;
using BelbedexCloud;
using CallMeManager.TwoVoice;
using CallMeManager.TwoVoice.DisplayUtils;
using FendaTia.XMLElements;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TwoVoiceDevice;
using USharpShared;
using Xunit;

namespace CallMeManager.Tests
{
    // 2Voice remote editing against mosquitto on 127.0.0.1:1883 (the test command starts it) and, in-process, the
    // 1168/15 gateway stand-in serving a cards panel and a mixed panel; a third gateway never answers.
    public class TwoVoiceTests : IDisposable
    {
        /// <summary>
        /// Eight hex characters of a new GUID, prefixed per device, so each test instance uses its
        /// own device UIDs and its traffic does not mix with other runs on the same broker.
        /// </summary>
        readonly string mId = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// The gateway reads and rewrites these files, and the tests read them back to check what a
        /// send stored.
        /// </summary>
        readonly string mCardsFile = Path.GetTempFileName(), mMixedFile = Path.GetTempFileName();
        readonly XmlDevice mCards, mMixed, mSilent;
        readonly GatewayStandIn mGateways;
        /// <summary>
        /// A singleton, so its pending requests and its message counter are shared by every test in
        /// the class.
        /// </summary>
        readonly TwoVoiceRemoteConfigurationManager mManager = TwoVoiceRemoteConfigurationManager.Instance;

        public TwoVoiceTests()
        {
            var doc = new XmlIpvDocument();
            mCards = device(doc, "C" + mId, "Cards");
            mMixed = device(doc, "M" + mId, "Mixed");
            mSilent = device(doc, "S" + mId, "Silent");
            // four long buttons (names, codes), a keyboard (service codes), an info module (messages)
            var cards = module(6, 160, key("1234", "", "ROSSI", "", "MARIO"), key("2222", "", "BIANCHI"))
                .Concat(module(1, 160, key("1111", "2222"), key("3333", "")))
                .Concat(module(12, 160, key("", "", "WELCOME", "", "FLOOR 2")));
            // Bytes are cast to int so the array holds plain JSON numbers, which
            // ECardsDataExtractor later loads from the array's string form.
            write(mCardsFile, mCards, new JObject { ["cards_config"] = new JArray(cards.Select(b => (int)b)) });
            // The mixed panel carries a display_config, whose ui entries become the editor's name
            // rows, and a one-module cards_config that holds the info message.
            write(mMixedFile, mMixed, new JObject
            {
                ["display_config"] = JObject.Parse("{'ui':[{'label':'VERDI','address':'1005'},{'label':'NERI','address':'1006'},{'label':'','address':'65535'}]}"),
                ["cards_config"] = new JArray(module(12, 160, key("", "", "HELLO")).Select(b => (int)b))
            });
            // Only the cards and mixed files are served, which leaves mSilent unanswered; the
            // timeout test relies on that.
            mGateways = new GatewayStandIn("127.0.0.1", 1883, new[] { mCardsFile, mMixedFile });
            mGateways.Start();
        }

        public void Dispose()
        {
            // The gateway is stopped before its files are deleted, so it no longer reads or writes
            // them.
            mGateways.Dispose();
            File.Delete(mCardsFile);
            File.Delete(mMixedFile);
        }

        [Fact]
        public void OneOfSeveralGatewaysIsChosenAndOkWithoutAChoiceIsRefused()
        {
            bool refused = false;
            // A WinForms timer ticks on this thread's message loop, which keeps running while the
            // click below waits on the refusal dialog. Each tick takes any open form other than
            // the selection form as that dialog and closes it, so the click returns.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is DeviceSelectionForm));
                if (box == null) return;
                refused = true;
                box.Close();
            };
            using (var form = new DeviceSelectionForm(new List<XmlDevice> { mCards, mMixed, mSilent }))
            {
                form.Show();
                var list = (ListBox)form.Controls.Find("listBoxDevices", true)[0];
                // Items read "[model] name (uid)", and index 1 is the mixed device because items
                // follow the order of the list passed in.
                Assert.Equal("[1168/15] Mixed (M" + mId + ")", list.Items[1]);
                // Setting -1 clears the selection, so OK has to be refused with a dialog and leave
                // both DialogResult and SelectedDevice unset.
                list.SelectedIndex = -1;
                timer.Start();
                click(form, "btnOk");
                // The timer is disposed before the second click so that no later tick runs.
                timer.Dispose();
                Assert.True(refused);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.Null(form.SelectedDevice);

                // With a row selected the same button closes with OK. It hands back the very
                // XmlDevice object passed in, as Assert.Same checks.
                list.SelectedIndex = 1;
                click(form, "btnOk");
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Same(mMixed, form.SelectedDevice);
            }
        }

        [Fact]
        public void StatusAndWholeConfigurationAreFetched()
        {
            ConfigWrapper config = fetch(mCards);
            JObject held = JObject.Parse(File.ReadAllText(mCardsFile));
            // The file still holds configuration_id 7 from write, and the fetched payload has to
            // match the held one token for token.
            Assert.Equal(7, config.Descriptor.ConfigurationId);
            Assert.Equal(mCards.GetUID(), config.Descriptor.DeviceUid);
            Assert.True(JToken.DeepEquals(held["payload"], config.Payload));
        }

        [Fact]
        public void CardsPanelIsEditedAndSentThenHoldsTheNewBytesUnderTheNextConfigurationId()
        {
            ConfigWrapper config = fetch(mCards);
            var extractor = new ECardsDataExtractor();
            // The payload array is handed over as its JSON text, and both the load and the input
            // check have to pass before the editor is built on it.
            Assert.True(extractor.loadConfigurationString(config.Payload["cards_config"].ToString()) && extractor.isValidInput());
            List<string> saved = null;
            using (var editor = new SmartEditor(ExtendedApartmentRecord.eDataType.CARDS, extractor))
            {
                // LoadConfiguration is called before Show so that the grid already holds the
                // panel's rows when it is read.
                editor.LoadConfiguration();
                // ConfigSaved hands over the saved configurations as strings; for a cards panel
                // the first is the new cards_config array.
                editor.ConfigSaved += (s, configs) => saved = configs;
                editor.Show();
                DataGridView grid = gridOf(editor);
                // The layout-6 module yields four rows, although only two of its keys have text.
                Assert.Equal(4, grid.Rows.Count);
                edit(grid, 0, "Line1", new string('W', 20));
                // Code cells are set directly on Value rather than through edit. "12a" is expected
                // to be refused and leave 1234, while "7" is expected back padded as 0007.
                grid.Rows[0].Cells["Code1"].Value = "12a";
                grid.Rows[0].Cells["Code2"].Value = "7";
                // btnCodes opens the service code fields. tbCode2 is the second code of the
                // keyboard module, and "98x7" is expected to come back as 987.
                click(editor, "btnCodes");
                editor.Controls.Find("tbCode2", true)[0].Text = "98x7";
                // tbInfo2 is the second line of the info module. Messages are expected in upper
                // case, so "second line" reads back as SECOND LINE next to the unchanged first
                // line.
                click(editor, "btnMessages");
                editor.Controls.Find("tbInfo2", true)[0].Text = "second line";
                click(editor, "btnSave");
            }

            // saved[0] is reparsed by a fresh extractor, so the checks see only what the editor
            // serialized.
            ECardsDataExtractor back = parse(saved[0]);
            // The first extended record is expected to be the first key of the long-button module.
            var rossi = back.GetApartments().Apartments.OfType<ExtendedApartmentRecord>().First();
            // twelve W (23 px each) fill the 296 px of the line; the invalid code left the old one
            Assert.Equal(new[] { new string('W', 12), "MARIO", "1234", "0007" }, new[] { rossi.line1, rossi.line2, rossi.doorOpener1, rossi.doorOpener2 });
            // Service codes start as 1111, 2222, 3333 and an empty fourth, and only the second was
            // changed.
            Assert.Equal(new[] { "1111", "987", "3333", "" }, back.GetServiceDoorOpenerCodes()[0].DoorOpenerCodes.Take(4));
            Assert.Equal(new[] { "WELCOME", "SECOND LINE" }, back.GetInfoData()[0].Lines.Take(2));

            // The edited array replaces the fetched one while the descriptor still carries id 7.
            // The gateway is expected to store it as 8 with source remote, and the stored array
            // has to equal saved[0] exactly in compact form.
            config.Payload["cards_config"] = JArray.Parse(saved[0]);
            Assert.True(run(() => mManager.SendConfiguration(mCards, config)).IsSuccess());
            JObject held = JObject.Parse(File.ReadAllText(mCardsFile));
            Assert.Equal(8, (int)held["descriptor"]["configuration_id"]);
            Assert.Equal("remote", (string)held["descriptor"]["source"]);
            Assert.Equal(saved[0], held["payload"]["cards_config"].ToString(Formatting.None));
        }

        [Fact]
        public void MixedPanelNamesAndMessagesAreEditedAndSent()
        {
            ConfigWrapper config = fetch(mMixed);
            var cards = new ECardsDataExtractor();
            // The cards part is only loaded here, without the isValidInput check that the display
            // part gets.
            Assert.True(cards.loadConfigurationString(config.Payload["cards_config"].ToString()));
            var display = new AlphaJSONDataExtractor();
            Assert.True(display.loadConfigurationString(config.Payload["display_config"].ToString()) && display.isValidInput());
            List<string> saved = null;
            using (var editor = new SmartEditor(ExtendedApartmentRecord.eDataType.MIXED, cards, display))
            {
                // The mixed load is private, so it is invoked by reflection; renaming
                // LoadMixedConfiguration breaks this test.
                typeof(SmartEditor).GetMethod("LoadMixedConfiguration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);
                editor.ConfigSaved += (s, configs) => saved = configs;
                editor.Show();
                DataGridView grid = gridOf(editor);
                // Only the two labelled ui entries become rows; the third, with an empty label, is
                // not shown.
                Assert.Equal(new[] { "VERDI", "NERI" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Line1"].Value));
                // Service codes are not editable on a mixed panel.
                Assert.False(editor.Controls.Find("btnCodes", true)[0].Enabled);
                edit(grid, 1, "Line1", "GIALLI");
                click(editor, "btnMessages");
                editor.Controls.Find("tbInfo1", true)[0].Text = "lift out of order";
                click(editor, "btnSave");
            }

            // saved[0] is the cards_config array and saved[1] the display_config object, and each
            // replaces its own payload member.
            config.Payload["cards_config"] = JArray.Parse(saved[0]);
            config.Payload["display_config"] = JObject.Parse(saved[1]);
            Assert.True(run(() => mManager.SendConfiguration(mMixed, config)).IsSuccess());
            JObject held = JObject.Parse(File.ReadAllText(mMixedFile));
            Assert.Equal(8, (int)held["descriptor"]["configuration_id"]);
            // The hidden third entry is sent back unchanged, so all three ui entries are kept.
            Assert.Equal(new[] { "VERDI", "GIALLI", "" }, held["payload"]["display_config"]["ui"].Select(u => (string)u["label"]));
            Assert.Equal("LIFT OUT OF ORDER", parse(held["payload"]["cards_config"].ToString()).GetInfoData()[0].Lines[0]);
        }

        [Fact]
        public void EditorClosedWithoutSendingLeavesTheGatewayAndTheSessionClosesAtOnce()
        {
            ConfigWrapper config = fetch(mCards);
            // The raw text is kept so the final check compares the whole file, not just the
            // configuration id.
            string before = File.ReadAllText(mCardsFile);
            var extractor = new ECardsDataExtractor();
            extractor.loadConfigurationString(config.Payload["cards_config"].ToString());
            bool saved = false;
            using (var editor = new SmartEditor(ExtendedApartmentRecord.eDataType.CARDS, extractor))
            {
                editor.LoadConfiguration();
                editor.ConfigSaved += (s, configs) => saved = true;
                editor.Show();
                // A pending edit gives the close path an unsaved change to discard.
                edit(gridOf(editor), 0, "Line1", "CHANGED");
                click(editor, "btnClose");
                Assert.Equal(DialogResult.Cancel, editor.DialogResult);
            }
            Assert.False(saved);

            var watch = Stopwatch.StartNew();
            // The session is closed after the editor. A reply that did not end the request would
            // leave it waiting for a timeout, which the 10-second bound catches.
            Assert.True(run(() => mManager.CloseSession(mCards)).IsSuccess());
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "close_session_res was not taken as the reply");
            Assert.Equal(before, File.ReadAllText(mCardsFile));
        }

        [Fact]
        public void FirmwareUpdatesOfTheManifestAreListedForTheGatewayFirmware()
        {
            // The directory is unique per instance through mId. The manifest is named after the
            // model, with a dash in place of the slash.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "manifests-" + mId)).FullName;
            File.WriteAllText(Path.Combine(dir, "1168-15.xml"), "<manifest><item><model>1168/15</model><version>2.1.0</version><release>" +
                "<url>http://127.0.0.1/fw.bin</url><size>1024</size><checksum>abc</checksum>" +
                "<target flavour='std' hw_revision='B'/><target flavour='lite' hw_revision='B'/></release></item></manifest>");
            string data = Path.GetTempFileName();
            File.WriteAllText(data, "{}");
            // Port 0 lets the server take a free port, which is read back from cloud.Port for the
            // manifest setting.
            var cloud = new CloudServer { FirmwareDir = dir };
            cloud.Start(0, data);
            try
            {
                SharedGlobal.SettingsManager.SetAppSetting("firmwareManifestServer", "http://127.0.0.1:" + cloud.Port + "/FIRMWARE");
                // The session is opened before the update check. The gateway's firmwares entry
                // (2.0.0, std, B) is what the manifest is checked against.
                Assert.True(run(() => mManager.IWantToTalkWith(mCards)));
                FirmwareUpdateCheckResult result = run(() => mManager.IsFirmwareUpdateAvailableFor(mCards, "release"));
                Assert.True(result.ConfigStatus.IsSuccess());
                // Of the two targets only std matches the gateway's flavour, so exactly one update
                // is listed: version 2.1.0, 1024 bytes.
                FUPDescriptor fup = Assert.Single(result.FirmwareList.Fups);
                Assert.Equal(new object[] { "1168/15", "std", "B", "2.1.0", 1024 }, new object[] { fup.TargetModel, fup.Flavour, fup.HwRevision, fup.Version, fup.Size });
            }
            finally
            {
                // Cleanup runs even when an assertion fails, so the server stops and the temporary
                // directory and data file are removed.
                cloud.Stop();
                Directory.Delete(dir, true);
                File.Delete(data);
            }
        }

        [Fact]
        public void ReplyWithAnUnknownIdIsDroppedAndATimeoutRemovesThePendingRequest()
        {
            // _pendingRequests is keyed by message id. Reading it by reflection lets the test
            // watch an entry appear and go away.
            var pending = (IDictionary)typeof(TwoVoiceRemoteConfigurationManager).GetField("_pendingRequests", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mManager);
            Task<ConfigStatus> asked = mManager.GetConfigWrapper(mSilent, false);
            // _messageID is static and read right after the request, so it holds the id just given
            // to it, as long as no other request goes out in between.
            int id = (int)typeof(TwoVoiceRemoteConfigurationManager).GetField("_messageID", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // A reply carrying id+1 matches nothing pending and has to be ignored rather than
            // complete the silent device's request.
            mManager.ConfigMessagesHandler(JObject.Parse("{'message_type':'get_config_res','message_id':" + (id + 1) + ",'return_value':{'status':{'result':'ok'}}}"), "callme/x/y/1");
            // Gives the handler time to act before the checks that the task still waits and the
            // entry is still there.
            System.Threading.Thread.Sleep(200);
            Assert.False(asked.IsCompleted);
            Assert.True(pending.Contains(id));
            // Blocks until the manager's own timeout fires; that timeout also has to remove the
            // pending entry.
            Assert.Throws<TimeoutException>(() => asked.GetAwaiter().GetResult());
            Assert.False(pending.Contains(id));
        }

        [Fact]
        public void NamesAreCutToTheDisplayOfLargeFontAndHalfWidthKeys()
        {
            // big buttons (layout 4): large font on the whole width; eight short buttons (layout 9): half width, 11 characters
            ECardsDataExtractor x = parse(new JArray(module(4, 160, key("", "", "A")).Concat(module(9, 160, key("", "", "B"), key("", "", "C")))
                .Concat(module(9, 2, key("", "", "D"))).Select(b => (int)b)).ToString());
            // The third module differs from the second only in its floor byte, 2 instead of 160,
            // and its names get 78 px beside the floor number. Each check cuts a 30-character run
            // of one letter, so the length left is how many of that letter fit.
            string cut(DisplayLineInfo i, char c) => DisplayTextHelper.TruncateForRealDisplay(new string(c, 30), i.lineLength, i.isLargeFont, i.isHalfWidth, i.isFloorNoVisible);
            Assert.Equal(10, cut(x.GetLineInfo(0, 0), 'W').Length);   // 28 px each in 296 px
            Assert.Equal(6, cut(x.GetLineInfo(1, 0), 'W').Length);    // 23 px each in 148 px
            Assert.Equal(11, cut(x.GetLineInfo(1, 0), 'I').Length);   // the line length stops first
            Assert.Equal(3, cut(x.GetLineInfo(2, 0), 'W').Length);    // 78 px beside the floor number
        }

        [Fact]
        public void ConfigWrapperJsonRoundTripKeepsItsShape()
        {
            JObject json = JObject.Parse("{'descriptor':{'protocol_version':2,'configuration_id':9,'device_uid':'U1','source':'remote','site_id':44,'dip1':3},'payload':{'cards_config':[1,2]}}");
            // Everything, including the extra dip1 field, has to come back unchanged for
            // DeepEquals to hold.
            Assert.True(JToken.DeepEquals(json, ConfigWrapper.FromJson(json).ToJson()));
            ConfigWrapper bare = ConfigWrapper.FromJson(JObject.Parse("{'descriptor':{'configuration_id':1},'payload':null}"));
            Assert.Null(bare.Payload);
            // Missing descriptor fields come back as 0 or null and are still written out, while
            // the null payload is left out of the string.
            Assert.Equal("{\"descriptor\":{\"protocol_version\":0,\"configuration_id\":1,\"device_uid\":null,\"source\":null,\"site_id\":0}}", bare.ToJsonString());
        }

        /// <summary>
        /// Every step is asserted, so a failed session, an offline device or a failed request stops
        /// the test here. On success, the returned data is parsed into a ConfigWrapper.
        /// </summary>
        private ConfigWrapper fetch(XmlDevice device)
        {
            Assert.True(run(() => mManager.IWantToTalkWith(device)));
            Assert.Equal(DeviceStatus.DeviceOnline, run(() => mManager.GetDeviceStatus(device)));
            ConfigStatus status = run(() => mManager.GetConfigWrapper(device, true));
            Assert.True(status.IsSuccess());
            return ConfigWrapper.FromJson(status.Data);
        }

        /// <summary>
        /// Task.Run starts call on the thread pool, so awaits inside it do not resume on the test
        /// thread's WinForms context, which this blocking wait would hold up.
        /// GetAwaiter().GetResult() rethrows the task's own exception rather than an
        /// AggregateException.
        /// </summary>
        private static T run<T>(Func<Task<T>> call)
        {
            return Task.Run(call).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Every device gets model 1168/15, which appears in the selection list label and is the
        /// model the firmware manifest lists.
        /// </summary>
        private static XmlDevice device(XmlIpvDocument doc, string uid, string name)
        {
            XmlDevice d = XmlDevice.createNew(doc);
            d.SetAttribute(XmlGlobals.ATTR_DEVICE_UID, uid);
            d.SetAttribute(XmlGlobals.ATTR_NAME, name);
            d.SetAttribute(XmlGlobals.ATTR_DEVICE_MODEL, "1168/15");
            return d;
        }

        /// <summary>
        /// Every file starts at configuration_id 7 with source local, which is why sends are
        /// expected to yield 8 and remote. The firmwares entry gives the gateway's running version,
        /// flavour and hardware revision.
        /// </summary>
        private static void write(string file, XmlDevice device, JObject payload)
        {
            File.WriteAllText(file, new JObject
            {
                ["descriptor"] = new JObject { ["protocol_version"] = 1, ["configuration_id"] = 7, ["device_uid"] = device.GetUID(), ["source"] = "local", ["site_id"] = 0 },
                ["payload"] = payload,
                ["firmwares"] = JArray.Parse("[{'firmware_version':'2.0.0','flavour':'std','hw_revision':'B','model':'1168/15'}]")
            }.ToString());
        }

        /// <summary>
        /// Only names the argument list: the first two strings are the key's codes and the next
        /// four its text lines, and module treats missing ones as empty.
        /// </summary>
        private static string[] key(params string[] codesThenLines)
        {
            return codesThenLines;
        }

        // One 1148-byte module of cards_config: layout, colour, eight keys (column, extension, floor, two 4-byte codes,
        // four 32-byte UTF-16 lines, a spare byte), then street and internal number, four IPv4 addresses, three bytes.
        private static IEnumerable<byte> module(int layout, int floor, params string[][] keys)
        {
            // Layout byte first, then the colour byte, left at 0.
            var bytes = new List<byte> { (byte)layout, 0 };
            for (int k = 0; k < 8; k++)
            {
                string[] texts = k < keys.Length ? keys[k] : new string[0];
                // Column 1, extension k+1 and the floor byte are written for every key, including
                // unused ones.
                bytes.AddRange(new byte[] { 1, (byte)(k + 1), (byte)floor });
                for (int i = 0; i < 6; i++)
                {
                    // Fields 0 and 1 are 4-byte codes in UTF-8, and fields 2 to 5 are 32-byte
                    // lines in UTF-16, so 16 characters each. Longer text is cut to the field and
                    // shorter text is padded with zeros; for example, "1234" fills its code field
                    // exactly.
                    byte[] field = new byte[i < 2 ? 4 : 32];
                    byte[] text = (i < 2 ? Encoding.UTF8 : Encoding.Unicode).GetBytes(i < texts.Length ? texts[i] : "");
                    Array.Copy(text, field, Math.Min(text.Length, field.Length));
                    bytes.AddRange(field);
                }
                bytes.Add(0);
            }
            // A 26-byte zero trailer; with the 2 header bytes and 8 keys of 140 bytes each, the
            // module comes to 1148 bytes.
            bytes.AddRange(new byte[4 + 3 + 16 + 3]);
            return bytes;
        }

        /// <summary>
        /// Loads and then parses, because the tests' queries read parsed data; the result of the
        /// load is not checked.
        /// </summary>
        private static ECardsDataExtractor parse(string cardsConfig)
        {
            var x = new ECardsDataExtractor();
            x.loadConfigurationString(cardsConfig);
            x.parseConfigurationData();
            return x;
        }

        private static DataGridView gridOf(SmartEditor editor)
        {
            // The grid is a private field of ResidentsEditor, reached by reflection through the
            // editor's ResidentsEditor property.
            return (DataGridView)typeof(ResidentsEditor).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor.ResidentsEditor);
        }

        private static void edit(DataGridView grid, int row, string column, string text)
        {
            // Making the cell current and typing through the editing control runs the grid's own
            // begin and commit steps, unlike setting Cell.Value. BeginEdit(true) selects the old
            // text, and both calls have to report success.
            grid.CurrentCell = grid.Rows[row].Cells[column];
            Assert.True(grid.BeginEdit(true));
            grid.EditingControl.Text = text;
            Assert.True(grid.EndEdit());
        }

        /// <summary>
        /// Find searches nested controls too, and a missing name throws on [0]. PerformClick raises
        /// Click without the window needing focus.
        /// </summary>
        private static void click(Control form, string button)
        {
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
        }
    }
}
