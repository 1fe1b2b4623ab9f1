using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace CallMeManager
{
    /// <summary>
    /// Tells a failure to reach the cloud apart from the other errors of a cloud call.
    /// </summary>
    public static class ErrorHandler
    {
        /// <summary>
        /// True when ex, or an exception inside it, means the cloud could not be reached (no
        /// network, connection refused, timeout).
        /// </summary>
        public static bool isConnectionError(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is HttpRequestException || e is WebException || e is SocketException || e is TaskCanceledException || e is TimeoutException)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
