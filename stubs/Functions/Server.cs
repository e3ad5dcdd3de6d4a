// Stand-in for the app's two remote functions (send an e-mail, log a usage event): an HTTP server
// on this machine that records what it is sent in two files, an outbox and a usage log.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Functions {
    public class Server : IDisposable {
        readonly HttpListener _Listener = new HttpListener();

        public Server(string url, string folder) {
            Outbox = Path.Combine(folder, "outbox.txt");
            UsageLog = Path.Combine(folder, "usage.log");
            _Listener.Prefixes.Add(url.TrimEnd('/') + "/");
            _Listener.Start();
            _ = Serve();
        }

        public string Outbox { get; }
        public string UsageLog { get; }

        async Task Serve() {
            while (_Listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = await _Listener.GetContextAsync();
                }
                catch (Exception) when (!_Listener.IsListening) {
                    return;
                }
                var (status, text) = Answer(context.Request);
                var body = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        (int, string) Answer(HttpListenerRequest request) {
            if (request.HttpMethod != "POST") {
                return (405, "Only POST is answered");
            }
            try {
                switch (request.Url.AbsolutePath) {
                    case "/api/SendEmail":
                        var email = request.QueryString["email"];
                        if (string.IsNullOrWhiteSpace(email)) {
                            return (400, "An email address is required");
                        }
                        File.AppendAllText(Outbox, $"{DateTime.UtcNow:o} {email}\n");
                        return (200, "Email Sent!");
                    case "/api/LogUserAction":
                        using (var reader = new StreamReader(request.InputStream)) {
                            var message = JsonSerializer.Deserialize<UserAction>(reader.ReadToEnd());
                            File.AppendAllText(UsageLog, JsonSerializer.Serialize(message) + "\n");
                        }
                        return (200, "");
                    default:
                        return (404, "No such function");
                }
            }
            catch (JsonException e) {
                return (400, e.Message);
            }
        }

        public void Dispose() => _Listener.Close();
    }

    public record UserAction(Guid UserId, string Action, string Data);
}
