using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using AndroidStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Qualato.Tests
{
    /// <summary>
    /// Starts the service stand-in in-process on a free loopback port, points the client at it and
    /// installs the app on the device stand-in, once for the whole run.
    /// </summary>
    public static class StandIns
    {
        private static readonly Lazy<string> Started = new Lazy<string>(() =>
        {
            var server = WpuServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            var url = server.Urls.First() + "/";
            Environment.SetEnvironmentVariable("QUALATO_API_URL", url);
            Phone.Install(typeof(Droid.MainActivity).Assembly, Path.Combine(Path.GetTempPath(), "qualato-tests"));
            return url;
        });

        public static string Url => Started.Value;

        /// <summary>
        /// Runs the action while the client asks url instead of the service, by default a port that
        /// nothing listens on, as on a lost connection.
        /// </summary>
        public static void Offline(Action action, string url = "http://127.0.0.1:9/")
        {
            Environment.SetEnvironmentVariable("QUALATO_API_URL", url);
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("QUALATO_API_URL", Url);
            }
        }

        /// <summary>
        /// Ends the current session on the service, as a refresh elsewhere does, leaving Session's old token.
        /// </summary>
        public static void EndSession()
        {
            using var http = new HttpClient();
            http.GetStringAsync($"{Url}v1/Services/UserService.php?method=RefreshToken&device=Android&user_id={Session.UserId}&token={Session.Token}")
                .GetAwaiter().GetResult();
        }
    }
}
