// Plain stand-in for the Java notification plugin that PushNotification.cs reaches through the Android
// bridge: it schedules one notification in this process and shows it once it is due; no device.
using System;

namespace com.prilavo.pushnotifications
{
    public class PushNotifications
    {
        static readonly PushNotifications _instance = new();
        android.app.Activity _context;
        string _message = string.Empty;
        DateTime _due = DateTime.MaxValue;

        public static PushNotifications instance() => _instance;

        public void setContext(android.app.Activity context) => _context = context;

        public void SendNotification(string[] messages, int seconds)
        {
            NeedContext();
            _message = messages[Random.Shared.Next(messages.Length)];
            _due = DateTime.UtcNow.AddSeconds(seconds);
        }

        public bool getSend()
        {
            NeedContext();
            return DateTime.UtcNow >= _due;
        }

        public string currentMessage() => getSend() ? _message : string.Empty;

        void NeedContext()
        {
            if (_context == null)
                throw new InvalidOperationException("setContext must come first");
        }
    }
}
