/*
 * Posts an email address to the configured send-email URL, escaped into the query string and also
 * sent as the body. It reports success only when the response body is exactly "Email Sent!". One
 * static HttpClient serves every call.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace ImmunoTox.Providers {
    public static class EmailProvider {

        static readonly HttpClient _Client = new HttpClient();

        public static async Task<bool> Send(string email) {
            var content = new StringContent(email);

            try {
                var response = await _Client.PostAsync(
                    $"{Constants.SendEmailUrl}&email={System.Uri.EscapeDataString(email)}",
                    content);

                return "Email Sent!" == await response.Content.ReadAsStringAsync();
            }
            catch (System.Exception e) {
                System.Console.WriteLine(e.Message);
            }
            return false;
        }
    }
}
