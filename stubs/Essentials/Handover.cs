// Stand-in for Xamarin.Essentials (Launcher, Map, PhoneDialer, Sms, Email, Share): what the app hands over to
// other apps of the phone is recorded with Phone.Hand, so the device screen shows it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using StandIn;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri) { Phone.Hand("link " + uri); return Task.CompletedTask; }

        public static Task OpenAsync(Uri uri) => OpenAsync(uri.ToString());

        /// <summary>
        /// This always returns true in this stub, unlike the library, which returns false when no
        /// installed app can open the URI.
        /// </summary>
        public static async Task<bool> TryOpenAsync(string uri) { await OpenAsync(uri); return true; }
    }

    public static class Map
    {
        public static Task OpenAsync(Location location)
        {
            Phone.Hand(string.Format(CultureInfo.InvariantCulture, "map {0},{1}", location.Latitude, location.Longitude));
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Phone.Hand("call " + number);
    }

    public class SmsMessage
    {
        public SmsMessage(string body, string recipient) : this(body, new[] { recipient }) { }

        public SmsMessage(string body, IEnumerable<string> recipients)
        {
            Body = body;
            Recipients = recipients?.Where(r => !string.IsNullOrWhiteSpace(r)).ToList() ?? new List<string>();
        }

        public string Body { get; set; }
        public List<string> Recipients { get; set; }
    }

    public static class Sms
    {
        public static Task ComposeAsync(SmsMessage message)
        {
            Phone.Hand($"sms {string.Join(", ", message.Recipients)}: {message.Body}");
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Phone.Hand($"email {string.Join(", ", message.To)}: {message.Subject} | {Regex.Replace(message.Body, @"\s+", " ").Trim()}");
            return Task.CompletedTask;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Phone.Hand("share " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }
}
