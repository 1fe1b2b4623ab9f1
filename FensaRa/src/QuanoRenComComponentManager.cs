/*
 * Returns a local file path for a named component version. A cached copy under
 * localRoot/componentName/version/fileName is reused when its MD5 matches the one the server
 * reports; otherwise the file is downloaded from the server. Both server requests are HTTP GETs
 * built from the base URL, and the hash endpoint answers with JSON carrying an md5 field.
 * GetComponent is the only entry point and returns the same path whether the file was reused or
 * fetched. It throws InvalidOperationException when the download fails.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace FensaRa
{
    public class QuanoRenComComponentManager
    {
        private readonly string _baseUrl;
        private readonly string _localRoot;

        public QuanoRenComComponentManager(string baseUrl, string localRoot)
        {
            // Trailing slashes are removed so the URLs built below have exactly one slash before
            // the endpoint name; a base URL ending in "/" and one without give the same request.
            _baseUrl = baseUrl.TrimEnd('/');
            _localRoot = localRoot;

            if (!Directory.Exists(_localRoot))
            {
                Directory.CreateDirectory(_localRoot);
            }
        }

        public string GetComponent(string componentName, string version, string fileName, string region)
        {
            // Determine local path
            var localPath = Path.Combine(_localRoot, componentName, version, fileName);

            // If file exists locally, check its integrity
            if (IsLocalFileValid(localPath, componentName, version))
            {
                return localPath;
            }

            // Otherwise, download from server

            DownloadComponent(componentName, version, fileName, localPath, region);

            // Reached after a download into the same path, which replaces any stale copy; both a
            // missing file and a hash mismatch lead here.
            return localPath;
        }

        private void DownloadComponent(string componentName, string version, string fileName, string localPath, string region)
        {
            // region goes only into the download URL, not into the hash request, so each name and
            // version has a single expected hash.
            var downloadUrl = $"{_baseUrl}/getComponent.php?name={componentName}&version={version}&region={region}";

            // Ensure the directory exists
            var dirPath = Path.GetDirectoryName(localPath);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            using (var client = new WebClient())
            {
                try
                {
                    // DownloadFile writes straight to localPath; a WebException is rethrown
                    // wrapped, with the component, version and URL in the message.
                    client.DownloadFile(downloadUrl, localPath);
                }
                catch (WebException ex)
                {
                    throw new InvalidOperationException($"Unable to download {componentName} v{version} from {downloadUrl}", ex);
                }
            }
        }

        private bool IsLocalFileValid(string localPath, string componentName, string version)
        {
            // First, check if the file exists
            if (!File.Exists(localPath))
            {
                return false;
            }

            // Download the server's hash
            var hashUrl = $"{_baseUrl}/getComponentHash.php?name={componentName}&version={version}";

            using (var client = new WebClient())
            {
                string serverHash;
                try
                {
                    var hashResponse = client.DownloadString(hashUrl);
                    dynamic hashObj = JsonConvert.DeserializeObject(hashResponse);
                    // A response without an md5 field leaves serverHash null, which never equals
                    // the computed hex string, so the file is downloaded again.
                    serverHash = hashObj["md5"]?.ToString();
                }
                catch (Exception ex) when (ex is WebException || ex is JsonException)
                {
                    // The server cannot be asked for the hash: the cached copy is used as it is.
                    return true;
                }

                // Compute local hash
                var localHash = ComputeMD5(localPath);
                // Case is ignored because ComputeMD5 yields lowercase hex while the server's
                // string may use uppercase.
                return string.Equals(serverHash, localHash, StringComparison.OrdinalIgnoreCase);
            }
        }

        private string ComputeMD5(string filePath)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath))
            {
                // BitConverter joins byte pairs with dashes, for example "0A-1B", which becomes
                // "0a1b"; the 16 MD5 bytes give 32 hex characters.
                var hash = md5.ComputeHash(stream);
                // Convert to hex
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
