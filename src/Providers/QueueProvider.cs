/*
 * Sends user-action log messages to Constants.LogUserActionUrl. Each public Log method chooses an
 * action name and optional data text. LogMessage wraps them with the current user id in a
 * QueueMessage, serializes it to JSON and posts it through one shared static HttpClient. SetUserId
 * should run before logging, because until then every message carries Guid.Empty.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using ImmunoTox.Models;

namespace ImmunoTox.Providers {
    public static class QueueProvider {
        /// <summary>
        /// Process-wide id stamped on every message; it stays Guid.Empty until SetUserId assigns
        /// it.
        /// </summary>
        static Guid UserId;
        static readonly HttpClient _Client;

        static QueueProvider() {
            _Client = new HttpClient();
        }

        public static async Task LogAppStart() {
            await LogMessage("AppStart");
        }

        public static async Task LogToxicitySelected(string toxicity) {
            await LogMessage("ToxicitySelected", toxicity);
        }

        public static async Task LogBrowse() {
            await LogMessage("BrowseSelected");
        }

        public static async Task LogEvaluate(string drug, string cancerType) {
            // Both values are packed into one data string separated by a pipe, e.g. drug "abc" and
            // cancer "xyz" give "Drug: abc|Cancer: xyz".
            await LogMessage("EvaluateSelected", $"Drug: {drug}|Cancer: {cancerType}");
        }

        public static async Task LogAbbreviations() {
            await LogMessage("AbbreviationsSelected");
        }

        internal static void SetUserId(Guid userId) {
            UserId = userId;
        }

        private static async Task LogMessage(string action, string data = null) {
            var jsonRequest = new QueueMessage() {
                UserId = UserId,
                Action = action,
                Data = data
            };

            var content = new StringContent(JsonSerializer.Serialize(jsonRequest));

            try {
                var response = await _Client.PostAsync(
                    Constants.LogUserActionUrl,
                    content);

                // The response body is read and discarded, and the status code is not inspected.
                await response.Content.ReadAsStringAsync();
            }
            catch (System.Exception e) {
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
