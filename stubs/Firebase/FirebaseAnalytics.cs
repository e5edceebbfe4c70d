// Stands in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics): an event is only written out
// as "analytics: NAME" to the host's output.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            UnityEngine.StandIn.Host.output("analytics: " + name);
        }
    }
}
