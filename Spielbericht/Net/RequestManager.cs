using Spielbericht.Exceptions;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace Spielbericht.Net
{
    /// <summary>
    /// Sends JSON requests to the web service. Every route is appended to API_URL.
    /// </summary>
    public class RequestManager
    {

        private static String API_URL { get { return Properties.Settings.Default.ApiUrl; } }
        // Haltet uns eine Instanz
        private static HttpClient client = new HttpClient();

        /// <summary>
        /// Eine POST-Funktion die mit den automatischen Endpunkten arbeitet
        /// </summary>
        public static Task<R> DoPost<R>(string route, object payload)
        {
            // Uses JSON as the default content type.
            return DoPost<R>(route, payload, "application/json");
        }

        /// <summary>
        /// A GET carries no body, so the payload's properties are sent as the query string.
        /// </summary>
        public static Task<R> DoGet<R>(string route, object payload)
        {
            var query = payload.GetType().GetProperties().Select(p => p.Name + "=" + Uri.EscapeDataString(Convert.ToString(p.GetValue(payload, null))));
            return DoGet<R>(route + "?" + string.Join("&", query));
        }

        /// <summary>
        /// Eine POST-Funktion die mit den automatischen Endpunkten arbeitet
        /// </summary>
        /// <param name="contenttype">Der Content-Type der Anfrage</param>
        public async static Task<R> DoPost<R>(string route, object payload, string contenttype){
            
            // Serializer inizialisieren
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // AutoFormatting sicherstellen
            route = route.StartsWith("/") ? route : "/" + route ;
            
            // Den Content
            StringContent content = new StringContent(serializer.Serialize(payload), Encoding.UTF8, contenttype);
            
            // Wir senden
            HttpResponseMessage response = await client.PostAsync(API_URL + route, content);
            // Wir erhalten bzw. Wir verarbeiten
            if(response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // Only status 200 counts as success. Any other code, including other 2xx, throws a
                // ResponseException.
                String result = await response.Content.ReadAsStringAsync();
                // R must match the type the serializer can build from the reply JSON, or
                // deserialization throws.
                return (R) serializer.Deserialize(result, typeof(R));
            }else { 
                // The raw response body becomes the exception message.
                throw new ResponseException(response.StatusCode, response.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Sends no body, and handles the reply the same way as DoPost.
        /// </summary>
        public async static Task<R> DoGet<R>(string route)
        {

            // Serializer inizialisieren
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // AutoFormatting sicherstellen
            route = route.StartsWith("/") ? route : "/" + route;

            // Wir senden
            HttpResponseMessage response = await client.GetAsync(API_URL + route);
            // Wir erhalten bzw. Wir verarbeiten
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                String result = await response.Content.ReadAsStringAsync();
                return (R)serializer.Deserialize(result, typeof(R));
            }
            else
            {
                throw new ResponseException(response.StatusCode, response.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
