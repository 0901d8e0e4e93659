/*
 * Posts to or gets from a URL and returns the raw response body as text, leaving callers to
 * deserialize it. Form bodies are built three ways: by hand with escaped pairs for object and int
 * dictionaries, with FormUrlEncodedContent for string dictionaries and the Stripe card request,
 * and by posting serialized JSON or caller-supplied JSON text. Every helper except the Stripe
 * call, which uses `Constants.StripeKey`, adds a Bearer header from an optional token through
 * `AddAuthHeader`. A multipart helper uploads one image under a fixed part name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Synelin.Data.PaymentCheckout;
using Synelin.Service.Abstractions.Base;

namespace Synelin.Service.Base
{
    /// <summary>
    /// Low-level HTTP helpers. Each call builds its own HttpClient on a native handler, disposed
    /// with its response once the body is read, and returns the response body as a string, or null
    /// on any exception; HTTP error statuses still return their body.
    /// </summary>
    public class ServiceBase : IServiceBase
    {
        #region Constructor
        public ServiceBase()
        {
        }
        #endregion

        #region Utillity methods
        /// <summary>
        /// Handle add authorization header
        /// </summary>
        /// <returns>The add auth header.</returns>
        /// <param name="client">Client.</param>
        public void AddAuthHeader(HttpClient client, string value)
        {
            // Sets the client-wide default, so the header goes with every request on this client.
            // Any Authorization value set earlier on it is replaced.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", value);
        }

        /// <summary>
        /// Form-style post built by hand: keys and values are URL-encoded and joined as k=v with
        /// &amp;. An empty dictionary sends an empty body.
        /// </summary>
        public async Task<string> CallPostMethodAsync(string url,
             Dictionary<string, object> PostedData, string token = null)
        {
            try
            {
                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                Client.DefaultRequestHeaders.Add("Accept", "application/json");
                string Data = "";
                string Separator = "";
                // The separator is empty for the first pair and "&" afterwards, so no leading "&"
                // appears. For example {"a":"x y","b":2} gives "a=x+y&b=2", because
                // WebUtility.UrlEncode turns spaces into "+". A null value becomes "a=", because
                // Convert.ToString returns an empty string for a null object.
                foreach (var item in PostedData)
                {
                    Data += string.Format(Separator + "{0}={1}", WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(Convert.ToString(item.Value)));
                    if (Separator.Equals(""))
                    {
                        Separator = "&";
                    }
                }
                HttpContent content = new StringContent(Data, Encoding.UTF8, "application/x-www-form-urlencoded");

                // Only null skips the header. An empty token still goes through `AddAuthHeader`.
                if (token != null)
                {
                    AddAuthHeader(Client, token);

                }
                using HttpResponseMessage response = await Client.PostAsync(url, content);
                // The body is read before the `using` declarations dispose the response and client
                // at the end of the method.
                return response.Content.ReadAsStringAsync().Result;

            }
            catch (Exception )
            {
                return null;
            }
        }
        public async Task<string> CallPostMethodAsync<TModel>(string url,
            TModel model, string token = null)
        {
            try
            {
                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                Client.DefaultRequestHeaders.Add("Accept", "application/json");
                HttpContent content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/x-www-form-urlencoded");
                if (token != null)
                {
                    AddAuthHeader(Client, token);

                }
                using HttpResponseMessage response = await Client.PostAsync(url, content);
                return response.Content.ReadAsStringAsync().Result;

            }
            catch (Exception )
            {
                return null;
            }
        }

        public async Task<string> CallPostMethodWithJsonAsync<TModel>(string url,
            TModel requestModel, string token = null)
        {
            try
            {
                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                Client.DefaultRequestHeaders.Add("Accept", "application/json");
                // The model is serialized with Newtonsoft defaults. Every service in these files
                // sends its requests through this overload.
                HttpContent content = new StringContent(JsonConvert.SerializeObject(requestModel), Encoding.UTF8, "application/json");
                if (token != null)
                {
                    AddAuthHeader(Client, token);
                }
                using HttpResponseMessage response = await Client.PostAsync(url, content);
                return response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception )
            {
                return null;
            }
        }
  public async Task<string> CallPostMethodAsync(string url,
            Dictionary<string, string> PostedData, string token = null)
        {
            try
            {
                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                // FormUrlEncodedContent does its own escaping and sets the form content type.
                // Unlike the other overloads, this one adds no Accept header.
                HttpContent content = new FormUrlEncodedContent(PostedData);

                if (token != null)
                {
                    AddAuthHeader(Client, token);

                }
                using HttpResponseMessage response = await Client.PostAsync(url, content);
                return response.Content.ReadAsStringAsync().Result;

            }
            catch (Exception )
            {
                return null;
            }
        }

        public async Task<string> UploadImageAsync(string url,byte[] imagebyte, string token = null)
        {
            try
            {
                using (var httpClient = new HttpClient(new ModernHttpClient.NativeMessageHandler()))
                {
                    using (var content = new MultipartFormDataContent("boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW"))
                    {
                        httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
                        if (token != null)
                        {
                            AddAuthHeader(httpClient, token);
                        }
                        // The image goes in a single part named "file" with the fixed file name
                        // "file1.png", whatever the bytes hold.
                        content.Add(new StreamContent(new MemoryStream(imagebyte)), "file", "file1.png");
                        using (var message = await httpClient.PostAsync(url, content))
                        {
                            // This helper awaits the body read and disposes the client, content
                            // and response through nested `using` blocks.
                            return await message.Content.ReadAsStringAsync();
                        }
                    }
                }

            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// Same hand-built, escaped form body as the object overload, for integer values.
        /// </summary>
        public async Task<string> CallPostMethodAsync(string url,
            Dictionary<string, int> PostedData, string token = null)
        {
            try
            {
                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                Client.DefaultRequestHeaders.Add("Accept", "application/json");
                string Data = "";
                string Separator = "";
                foreach (var item in PostedData)
                {
                    // Only the key is escaped. The int value is formatted straight into the text,
                    // e.g. {"id":5,"qty":2} gives "id=5&qty=2".
                    Data += string.Format(Separator + "{0}={1}", WebUtility.UrlEncode(item.Key), item.Value);
                    if (Separator.Equals(""))
                    {
                        Separator = "&";
                    }
                }
                HttpContent content = new StringContent(Data, Encoding.UTF8, "application/x-www-form-urlencoded");


                if (token != null)
                {
                    AddAuthHeader(Client, token);

                }
                using HttpResponseMessage response = await Client.PostAsync(url, content);
                return response.Content.ReadAsStringAsync().Result;

            }
            catch (Exception )
            {
                return null;
            }
        }

        public async Task<string> CallGetMethodAsync(string url, string token = null)
        {
            try
            {


                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());

                Client.DefaultRequestHeaders.Add("Accept", "application/json");
              
                // Unlike the POST helpers, an empty string also skips the header here.
                if (!string.IsNullOrEmpty(token))
                {
                    AddAuthHeader(Client, token);
                }

                // Writes each requested URL, including any query string, to the console.
                Console.WriteLine(string.Format("URL : {0}", url));

                using HttpResponseMessage response = await Client.GetAsync(url);
                return response.Content.ReadAsStringAsync().Result;
            }
            catch (Exception )
            {
                return null;
            }
        }

        public async Task<string> CallPostMethodJsonAsync(string url,
            string PostedData, string token = null)
        {
            try
            {
                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                Client.DefaultRequestHeaders.Add("Accept", "application/json");

                if (token != null)
                {
                    AddAuthHeader(Client, token);

                }

                // `PostedData` is sent exactly as given, so the caller must pass text that is
                // already serialized JSON.
                HttpContent content = new StringContent(PostedData, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = await Client.PostAsync(url, content);
                return response.Content.ReadAsStringAsync().Result;

            }
            catch (Exception )
            {
                return null;
            }
        }

        public async Task<string> CallPostMethodForStripe(StripeCardRequestModel model)
        {
            try
            {
                using HttpClient Client = new HttpClient(new ModernHttpClient.NativeMessageHandler());
                // The caller's token is not used here. Stripe is authorized with
                // `Constants.StripeKey`, which must be set first.
                Client.DefaultRequestHeaders.Add("Accept", "application/x-www-form-urlencoded");
                Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.StripeKey);

                var values = new List<KeyValuePair<string, string>>();
                // The keys use bracket notation. FormUrlEncodedContent escapes the brackets along
                // with the card values.
                values.Add(new KeyValuePair<string, string>("card[number]", model.CardNumber));
                values.Add(new KeyValuePair<string, string>("card[exp_month]", model.ExpiryMonth));
                values.Add(new KeyValuePair<string, string>("card[exp_year]", model.ExpiryYear));
                values.Add(new KeyValuePair<string, string>("card[cvc]", model.CVV));
                values.Add(new KeyValuePair<string, string>("card[name]", model.CardholderName));

                HttpContent content = new FormUrlEncodedContent(values);
                using var result = await Client.PostAsync(Constants.New_Stripe_Payment_token, content);
                // Returns Stripe's reply body either way, whether it holds a token or an error
                // object, so callers must inspect its content.
                return await result.Content.ReadAsStringAsync();
            }
            catch (Exception )
            {
                return null;
            }
        }

        #endregion

    }
}
