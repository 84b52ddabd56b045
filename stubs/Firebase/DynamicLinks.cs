// Stand-in for Firebase Dynamic Links (Firebase.DynamicLinks): a link arrives only when a test delivers one
// (DynamicLinks.ReceiveForTest).
using System;

namespace Firebase.DynamicLinks
{
    public class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }

    public static class DynamicLinks
    {
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;

        /// <summary>Test hook: the app is opened through <paramref name="url"/>.</summary>
        public static void ReceiveForTest(string url)
        {
            var link = new ReceivedDynamicLink { Url = new Uri(url) };
            DynamicLinkReceived?.Invoke(null, new ReceivedDynamicLinkEventArgs { ReceivedDynamicLink = link });
        }
    }
}
