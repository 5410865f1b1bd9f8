// Stand-in for PushNotification.Plugin: Initialize keeps the app's listener, Register gives the device a
// token and calls OnRegistered; the host delivers a message with Deliver, and a message that the listener
// lets show is written as a line "notify <Title>" on standard output.
using System;
using Newtonsoft.Json.Linq;
using PushNotification.Plugin.Abstractions;

namespace PushNotification.Plugin
{
    public static class CrossPushNotification
    {
        public static IPushNotificationListener PushNotificationListener { get; private set; }
        public static PushNotificationManager Current { get; } = new PushNotificationManager();

        public static void Initialize<T>() where T : IPushNotificationListener, new() => PushNotificationListener = new T();
    }

    public sealed class PushNotificationManager
    {
        public string Token { get; private set; }

        public void Register()
        {
            Token = Guid.NewGuid().ToString("N");
            CrossPushNotification.PushNotificationListener.OnRegistered(Token, DeviceType.Android);
        }

        public void Deliver(JObject message)
        {
            var listener = CrossPushNotification.PushNotificationListener;
            listener.OnMessage(message, DeviceType.Android);
            if (listener.ShouldShowNotification()) Console.WriteLine("notify " + message.Value<string>("Title"));
        }
    }
}

namespace PushNotification.Plugin.Abstractions
{
    public enum DeviceType { Android, iOS, WindowsPhone, Windows }

    public interface IPushNotificationListener
    {
        void OnMessage(JObject parameters, DeviceType deviceType);
        void OnRegistered(string token, DeviceType deviceType);
        void OnUnregistered(DeviceType deviceType);
        void OnError(string message, DeviceType deviceType);
        bool ShouldShowNotification();
    }
}
