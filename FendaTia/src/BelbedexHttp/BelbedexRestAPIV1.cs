/*
 * Stores, lists, fetches and deletes named blobs in a remote per-user data store through the
 * shared BelbedexHttpClient.Client, with every call addressed relative to
 * "multiapi/private/userdata/". Blob keys are a fixed prefix followed by a site id. BelbedexBlob
 * holds one entry of the listing and recovers the site id by stripping its prefix. GetUserBlobs
 * lists everything and keeps only keys that contain one of the given prefixes. The send, get and
 * delete methods act on a single blob by its full key. ApiCallLog is a text-formattable record of
 * one request and its response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FendaTia.JSONElements;
using USharpShared;

namespace FendaTia.BelbedexHttp
{
  public class ApiCallLog
  {
      public DateTime Timestamp { get; set; }
      public string Method { get; set; }
      public string RequestUri { get; set; }
      public string RequestHeaders { get; set; }
      public string RequestPayload { get; set; }
      public HttpStatusCode ResponseStatusCode { get; set; }
      public string ResponseHeaders { get; set; }
      public string ResponsePayload { get; set; }
      public Exception Exception { get; set; }

      /// <summary>
      /// A null property prints as an empty value after its label, and for an exception only the
      /// message is included, not the type or stack trace.
      /// </summary>
      public override string ToString()
      {
          var sb = new System.Text.StringBuilder();
          sb.AppendLine($"Timestamp: {Timestamp}");
          sb.AppendLine("HTTP Method: " + Method);
          sb.AppendLine("Request URI: " + RequestUri);
          sb.AppendLine("Request Headers: " + RequestHeaders);
          sb.AppendLine("Request Payload: " + RequestPayload);
          sb.AppendLine($"Response Status Code: {ResponseStatusCode}");
          sb.AppendLine("Response Headers: " + ResponseHeaders);
          sb.AppendLine("Response Payload: " + ResponsePayload);
          if (Exception != null)
          {
              sb.AppendLine("Exception: " + Exception.Message);
          }
          return sb.ToString();
      }
  }

  /// <summary>
  /// One entry of the user data listing, filled by deserializing the JSON list in GetUserBlobs.
  /// </summary>
  public class BelbedexBlob
	{
        public string key { get; set; }//CallMeManager-234 or CallMeManagerIPV-234
		public int size { get; set; }
		public string md5 { get; set; }
		/// <summary>
		/// GetUserBlobs sorts by this value in ascending order.
		/// </summary>
		public int creation_date { get; set; }//1456767415 
        //Extract the site id from the full  key
        public string getSiteId()
		{
			// Substring assumes the prefix is at the very start of the key. For
			// "CallMeManager-234" the start is 14 and the length is 17 - 14 = 3, giving "234". The
			// first two tests don't overlap, because "CallMeManagerIPV-" does not contain
			// "CallMeManager-". Any key that matches neither is cut at the length of the extended
			// prefix.
			string site_id = null;

			if (key.Contains(BelbedexCloudBlob.BLOB_KEY_PREFIX))
			{
				site_id = key.Substring(BelbedexCloudBlob.BLOB_KEY_PREFIX.Length, (key.Length - BelbedexCloudBlob.BLOB_KEY_PREFIX.Length));
			}
            else if (key.Contains(BelbedexCloudBlob.BLOB_IPV_KEY_PREFIX))
            {
                site_id = key.Substring(BelbedexCloudBlob.BLOB_IPV_KEY_PREFIX.Length, (key.Length - BelbedexCloudBlob.BLOB_IPV_KEY_PREFIX.Length));
            }
            else
            {
                site_id = key.Substring(BelbedexCloudBlob.BLOB_TWOVOICE_EXTENDED_PREFIX.Length, (key.Length - BelbedexCloudBlob.BLOB_TWOVOICE_EXTENDED_PREFIX.Length));
            }

            return site_id;
		}
        public bool isClassic2Voice()
        {
            return key.Contains(BelbedexCloudBlob.BLOB_KEY_PREFIX);
        }

        public bool is2VoiceExt()
        {
            return key.Contains(BelbedexCloudBlob.BLOB_TWOVOICE_EXTENDED_PREFIX);
        }

        public bool isQuanoRenCom()
        {
            return key.Contains(BelbedexCloudBlob.BLOB_IPV_KEY_PREFIX);
        }
    }

  public class BelbedexCloudBlob
  {
    /// <summary>
    /// These are public mutable statics. The filter arrays below copy their values once, when the
    /// class is initialised.
    /// </summary>
    public static string BLOB_KEY_PREFIX = "CallMeManager-";
    public static string BLOB_IPV_KEY_PREFIX = "CallMeManagerIPV-";
    public static string BLOB_TWOVOICE_EXTENDED_PREFIX = "CallMeManagerTwoVoiceExt-";
    public static string IIT_PROJECT_LIST_KEY = "QuanoRenComInstallerTools-Sites";
    public static string IIT_PROJECT_KEY = "QuanoRenComInstallerTools-Site-";

    /// <summary>
    /// Passed to GetUserBlobs to pick out blobs of the three site kinds.
    /// </summary>
    public static string[] CMMBlobFilter = new string[] { BLOB_KEY_PREFIX, BLOB_IPV_KEY_PREFIX, BLOB_TWOVOICE_EXTENDED_PREFIX };

    public static string[] IITBlobFilter = new string[] { IIT_PROJECT_LIST_KEY, IIT_PROJECT_KEY };

    public static string getBlobKeyFor(JSONSite site)
    {
      return BelbedexCloudBlob.BLOB_KEY_PREFIX + site.site_id;
    }
    public static string getIPVBlobKeyFor(string site_id)
    {
      return BelbedexCloudBlob.BLOB_IPV_KEY_PREFIX + site_id;
    }

    public static string getTwoVoiceExtendedBlobKeyFor(string site_id)
    {
      return BelbedexCloudBlob.BLOB_TWOVOICE_EXTENDED_PREFIX + site_id;
    }

    public static async Task<List<BelbedexBlob>> GetUserBlobs(string[] appExtensionFilter)
    {
        List<BelbedexBlob> rawBlobs = null;

        // The relative URI depends on the base address set on the shared client.
        HttpResponseMessage response = await BelbedexHttpClient.Client.GetAsync("multiapi/private/userdata/");
        // The body is read as a string for the log before it is parsed below.
        Logger.log(await response.Content.ReadAsStringAsync());
        if (response.StatusCode == HttpStatusCode.OK)
        {
            rawBlobs = await response.Content.ReadAsAsync<List<BelbedexBlob>>();
        }

        // A non-OK status also ends here, so on any failure the caller gets an empty list rather
        // than null.
        if (rawBlobs == null)//couldnt parse or failure parsing Belbedex reply probably
        {
            rawBlobs = new List<BelbedexBlob>();
        }

        rawBlobs = rawBlobs.OrderBy(o => o.creation_date).ToList();

        List<BelbedexBlob> filtered = new List<BelbedexBlob>();
        // The outer loop runs over the filters, so results are grouped by filter order and sorted
        // by date within each group. A key containing more than one filter string is added once
        // per match.
        foreach (string ext in appExtensionFilter)
        {
            foreach (BelbedexBlob blob in rawBlobs)
            {
                if (blob.key.Contains(ext)) filtered.Add(blob);
            }
        }

        return filtered;
    }

    public static async Task<HttpStatusCode> sendBlobAsync(string blobKey, string blobData)
    {
      HttpResponseMessage response = null;

      // The data is sent as one multipart part whose name and file name are both the key. The key
      // is also appended to the URI.
      StringContent c = new StringContent(blobData);

      using (var formData = new MultipartFormDataContent())
      {
        formData.Add(c, blobKey, blobKey);
        response = await BelbedexHttpClient.Client.PostAsync("multiapi/private/userdata/" + blobKey, formData);
      }
      // Transport exceptions from PostAsync propagate. Only a null response maps to BadRequest.
      return response != null ? response.StatusCode : HttpStatusCode.BadRequest;
    }

    public static async Task<HttpStatusCode> sendBlobAsync(string blobkey, Stream blobStream)
    {
      HttpResponseMessage response = null;
      // Disposing the form also disposes the StreamContent and with it the caller's stream, so
      // that stream can't be used after this call.
      using (var formData = new MultipartFormDataContent())
      {
        StreamContent c = new StreamContent(blobStream);
        formData.Add(c, blobkey, blobkey);

        response = await BelbedexHttpClient.Client.PostAsync("multiapi/private/userdata/" + blobkey, formData);
      }
      return response != null ? response.StatusCode : HttpStatusCode.BadRequest;
    }

    public static async Task<JObject> getBlobAsJsonObjectAsync(string blobKey)
    {
        using (var response = await BelbedexHttpClient.Client.GetAsync("multiapi/private/userdata/" + blobKey))
        {
          // Unlike the array variant, a non-success status throws here instead of returning null.
          response.EnsureSuccessStatusCode();
          JsonTextReader reader = new JsonTextReader( new StreamReader(await response.Content.ReadAsStreamAsync()) );
          return JsonSerializer.CreateDefault().Deserialize<JObject>(reader);
        }
    }

    public static async Task<JArray> getBlobAsJsonArrayAsync(string blobKey)
    {
        using (var response = await BelbedexHttpClient.Client.GetAsync("multiapi/private/userdata/" + blobKey))
        {
          // Only a failed status returns null; malformed or non-array JSON still throws from
          // Deserialize.
          if (!response.IsSuccessStatusCode)
            return null;

          JsonTextReader reader = new JsonTextReader( new StreamReader(await response.Content.ReadAsStreamAsync() ) );

          return JsonSerializer.CreateDefault().Deserialize<JArray>(reader);

        }
    }

    public static async Task<string> getBlobAsStringAsync(string blobKey)
    {

      try
      {
        using (var response = await BelbedexHttpClient.Client.GetAsync("multiapi/private/userdata/" + blobKey))
        {
          // EnsureSuccessStatusCode throws HttpRequestException, so a non-success status and a
          // network failure both return null.
          response.EnsureSuccessStatusCode();
          return await response.Content.ReadAsStringAsync();
        }
      }
      catch (HttpRequestException)
      {
        return null;
      }
    }

    /// <summary>
    /// Blocks the calling thread on the async calls. The response is left undisposed because the
    /// returned stream reads from its content.
    /// </summary>
    public static Stream getBlobAsStream(string blobKey)
    {
      try
      {
        HttpResponseMessage response = BelbedexHttpClient.Client.GetAsync("multiapi/private/userdata/" + blobKey).GetAwaiter().GetResult();
        response.EnsureSuccessStatusCode();
        return response.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
      }
      catch (HttpRequestException)
      {
        return null;
      }
    }

    public static async Task<HttpStatusCode> deleteBlobAsync(string blobkey)
    {
      // The status code is returned as is, success or not; only exceptions from DeleteAsync
      // escape.
      return (await BelbedexHttpClient.Client.DeleteAsync("multiapi/private/userdata/" + blobkey)).StatusCode;
    }
  }
}
