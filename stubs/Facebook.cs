// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that is not rebuilt: the invite
// dialog picks every friend the host's login gave, or is cancelled when there are none.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public interface IAppRequestResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public static class FB
    {
        class AppRequestResult : IAppRequestResult
        {
            public string Error { get; set; }
            public string RawResult { get; set; }
        }

        static int requests;

        /// <summary>Facebook ids the invite dialog offers; the host's login sets them.</summary>
        public static List<string> friends = new List<string>();

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters,
            IEnumerable<string> excludeIds, int? maxRecipients, string data, string title,
            FacebookDelegate<IAppRequestResult> callback)
        {
            AppRequestResult result = new AppRequestResult();
            if (friends.Count == 0)
                result.Error = "cancelled";
            else
                result.RawResult = "{\"request\":\"" + (++requests) + "\",\"to\":\"" + string.Join(",", friends) + "\"}";
            callback(result);
        }

        internal static void Reset()
        {
            friends = new List<string>();
        }
    }
}
