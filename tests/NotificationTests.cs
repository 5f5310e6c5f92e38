/*
 * Checks that a notification with a zero delay reports as sent, with one of the given messages,
 * only when the platform is Android.
 */
using UnityEngine;
using Xunit;

public class NotificationTests
{
    [Fact]
    public void NotificationIsSentOnlyOnAndroid()
    {
        string[] messages = { "Come back", "Your turn" };
        Application.platform = RuntimePlatform.LinuxPlayer;
        PushNotification off = new PushNotification(messages, 0);
        Assert.False(off.getSend());
        Application.platform = RuntimePlatform.Android;
        PushNotification on = new PushNotification(messages, 0);
        Assert.True(on.getSend());
        Assert.Contains(on.currentMessage(), messages);
    }
}
