/*
 * Models firmware listings and firmware update package listings as JSON objects built on the
 * shared ConfigObject base. Single descriptors map a fixed set of snake_case keys to properties.
 * Each list type parses the array under one key by passing every object element to the item parser
 * and collecting the results. Lists built by parsing are never null, so a missing or malformed
 * array becomes an empty list, and ToJson writes every item back through its own ToJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CallMeManager.TwoVoice
{
    public class FirmwareDescriptor : ConfigObject
    {
        public string FirmwareVersion { get; set; }
        public string Flavour { get; set; }
        public string HwRevision { get; set; }
        public string Model { get; set; }

        public FirmwareDescriptor(string firmwareVersion, string flavour, string hwRevision, string model)
        {
            FirmwareVersion = firmwareVersion;
            Flavour = flavour;
            HwRevision = hwRevision;
            Model = model;
        }

        /// <summary>
        /// A missing string key yields null for that property instead of an error.
        /// </summary>
        public static FirmwareDescriptor FromJson(JObject json)
        {
            // Estrai i campi dal JSON e crea un oggetto FirmwareDescriptor
            string firmwareVer = json.Value<string>("firmware_version");
            string flavor = json.Value<string>("flavour");
            string hwRev = json.Value<string>("hw_revision");
            string model = json.Value<string>("model");

            // Crea una nuova istanza di FirmwareDescriptor
            return new FirmwareDescriptor(firmwareVer, flavor, hwRev, model);
        }

        public override JObject ToJson()
        {
            return new JObject{
                    ["firmware_version"] =  FirmwareVersion,
                    ["flavour"] = Flavour,
                    ["hw_revision"] = HwRevision,
                    ["model"] = Model
                };
        }
    }

    /// <summary>
    /// Parsing always fills Firmwares with a list, possibly empty.
    /// </summary>
    public class FirmwareDescriptorList : ConfigObject
    {
        public List<FirmwareDescriptor> Firmwares { get; set; }

        public FirmwareDescriptorList(List<FirmwareDescriptor> firmwares)
        {
            Firmwares = firmwares;
        }

        public static FirmwareDescriptorList FromJson(JObject json)
        {
            var firmwares = new List<FirmwareDescriptor>();
            // A missing key, a non-array value or an empty array all give an empty list, and
            // non-object elements are skipped.
            if (json.ContainsKey("firmwares"))
            {
                JArray firmwaresValue = json["firmwares"] as JArray;
                if (firmwaresValue != null)
                {
                    foreach (JToken firmwareObj in firmwaresValue)
                    {
                        var firmwareObject = firmwareObj as JObject;
                        if (firmwareObject != null)
                        {
                            firmwares.Add(FirmwareDescriptor.FromJson(firmwareObject));
                        }
                    }
                }
            }

            return new FirmwareDescriptorList(firmwares);
        }

        public override JObject ToJson()
        {
            // Items are written in list order, each through FirmwareDescriptor.ToJson.
            return new JObject{
                    ["firmwares"] = new JArray(Firmwares.Select(f => f.ToJson())),
                };
        }
    }

    // Classe per rappresentare un FUP (Firmware Update Package)
    public class FUPDescriptor : ConfigObject
    {
        public string TargetModel { get; set; }
        public string Flavour { get; set; }
        public string HwRevision { get; set; }
        public string FupUrl { get; set; }
        public int Size { get; set; }
        public string Md5 { get; set; }
        public string Version { get; set; }

        public FUPDescriptor(string targetModel, string flavour, string hwRevision, string fupUrl, int size, string md5, string version)
        {
            TargetModel = targetModel;
            Flavour = flavour;
            HwRevision = hwRevision;
            FupUrl = fupUrl;
            Size = size;
            Md5 = md5;
            Version = version;
        }

        public static FUPDescriptor FromJson(JObject json)
        {

            // Estrai i campi dal JSON e crea un oggetto FUPDescriptor
            string targetModel = json.Value<string>("target_model");
            string flavor = json.Value<string>("flavour");
            string hwRev = json.Value<string>("hw_revision");
            string fupUrl = json.Value<string>("fup_url");
            // A missing size reads as 0, as do any other missing int fields read this way.
            int size = json.Value<int>("size");
            string md5 = json.Value<string>("md5");
            string version = json.Value<string>("version");

            // Crea una nuova istanza di FUPDescriptor
            return new FUPDescriptor(
                targetModel,
                flavor,
                hwRev,
                fupUrl,
                size,
                md5,
                version
            );
        }

        public override JObject ToJson()
        {
            return new JObject{
                    ["target_model"] = TargetModel,
                    ["flavour"] = Flavour,
                    ["hw_revision"] = HwRevision,
                    ["fup_url"] = FupUrl,
                    ["size"] = Size,
                    ["md5"] = Md5,
                    ["version"] = Version
                };
        }
    }

    public class FUPDescriptorList : ConfigObject
    {
        public List<FUPDescriptor> Fups { get; set; }

        public FUPDescriptorList(List<FUPDescriptor> fups)
        {
            Fups = fups;
        }

        public static FUPDescriptorList FromJson(JObject json)
        {
            List<FUPDescriptor> fups = new List<FUPDescriptor>();
            // The as cast already turns a missing key into null, so no separate ContainsKey check
            // is needed here.
            JArray fupsArray = json["fups"] as JArray;
            if (fupsArray != null)
            {
                foreach (JToken fupObj in fupsArray)
                {
                    var fupObject = fupObj as JObject;
                    // Non-object elements are skipped, e.g. {"fups":[{...}, null, "x"]} yields one
                    // descriptor.
                    if (fupObject != null)
                    {
                        fups.Add(FUPDescriptor.FromJson(fupObject));
                    }
                }
            }

            return new FUPDescriptorList(fups);
        }

        public override JObject ToJson()
        {
            // Items are written in list order, each through FUPDescriptor.ToJson.
            return new JObject
            {
                ["fups"] = new JArray(Fups.Select(f => f.ToJson()))
            };
        }
    }
}
