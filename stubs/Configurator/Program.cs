// Stands in for the vendor's configurator (Configurator/Configurator.exe, unpacked from the configurator
// component) that QuanoRenComConfiguratorManager starts on the imported configuration.
// Contract (the real one is not known here):
//   Configurator.exe <configFile> [installerPassword] [env] [region]
//   <configFile> is the configuration as the UPTK stand-in imports it: XML, root <configuration>, one
//   <site> holding a <channel channel_number name mac/> per resident at any depth (block, stair, floor,
//   apt). The other arguments are accepted and not used.
//   The user's edits come from the environment variable CONFIGURATOR_EDITS, "number=name;number=name":
//   each gives the channel with that channel_number a new name. A change is saved in place.
//   Exit code 0: saved with a change. 2: closed without a change (no edits, or the names were already
//   so); the file is untouched. 1: failure (no file, not a configuration, an edit with no such channel).
using System;
using System.Xml;

namespace Configurator
{
    public static class Program
    {
        const int SAVED = 0;
        const int FAILED = 1;
        const int NO_CHANGE = 2;

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Configurator.exe <configFile> [installerPassword] [env] [region]");
                return FAILED;
            }
            var doc = new XmlDocument();
            try
            {
                doc.Load(args[0]);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot read " + args[0] + ": " + e.Message);
                return FAILED;
            }
            XmlElement site = doc.DocumentElement.Name == "configuration" ? doc.DocumentElement["site"] : null;
            if (site == null)
            {
                Console.Error.WriteLine("not a configuration: " + args[0]);
                return FAILED;
            }

            bool changed = false;
            string edits = Environment.GetEnvironmentVariable("CONFIGURATOR_EDITS") ?? "";
            foreach (string edit in edits.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = edit.IndexOf('=');
                int number;
                XmlElement channel = null;
                if (eq > 0 && int.TryParse(edit.Substring(0, eq).Trim(), out number))
                    channel = site.SelectSingleNode("descendant::channel[@channel_number='" + number + "']") as XmlElement;
                if (channel == null)
                {
                    Console.Error.WriteLine("no channel for the edit " + edit);
                    return FAILED;
                }
                string name = edit.Substring(eq + 1);
                if (channel.GetAttribute("name") != name)
                {
                    channel.SetAttribute("name", name);
                    changed = true;
                }
            }
            if (!changed)
                return NO_CHANGE;
            try
            {
                doc.Save(args[0]);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot save " + args[0] + ": " + e.Message);
                return FAILED;
            }
            return SAVED;
        }
    }
}
