using System;
using System.Net.Http;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http.Headers;
using System.Reflection;
using System.Dynamic;
using LantaZa.Data.Interfaces;

namespace LantaZa.Data.Implementations
{
    /// <summary>
    /// Wraps one HttpClient bound to a base address. Every request path is "controller/method" plus
    /// an optional query string built from an object's properties, resolved against that base.
    /// </summary>
    public class HttpHelper : IHttpHelper
    {
        private readonly string DefaultControllerPath;
        /// <summary>
        /// Public, so headers or settings applied to this client affect every call made through
        /// this helper.
        /// </summary>
        public HttpClient HttpClient { get; }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="baseAddress"></param>
        /// <param name="defaultControllerPath"></param>
        public HttpHelper(string baseAddress, string defaultControllerPath)
        {
            baseAddress = FormatBaseAddress(baseAddress);

            // One client per helper instance. All calls share its connections and its base
            // address.
            HttpClient = new HttpClient
            {
                BaseAddress = new Uri(baseAddress)
            };

            // A leading slash would make every relative path resolve from the host root and
            // discard the base path.
            this.DefaultControllerPath = FormatRelativeUrl(defaultControllerPath);
        }

        #endregion

        #region FormatBaseAddress

        /// <summary>
        /// Format url
        /// </summary>
        /// <param name="baseAddress">Url to format</param>
        /// <returns>Formatted url</returns>
        private string FormatBaseAddress(string baseAddress)
        {
            // baseAddress must be non-null and absolute. Null throws here, and a relative value
            // makes new Uri throw.
            if (!baseAddress.EndsWith("/"))
            {
                baseAddress += "/";
            }

            return baseAddress;
        }
        #endregion

        #region FormatRelativeUrl

        /// <summary>
        /// Remove first '/' if exists
        /// </summary>
        /// <param name="relativeUrl">Url to format</param>
        /// <returns>Formatted url</returns>
        private string FormatRelativeUrl(string relativeUrl)
        {
            // TrimStart removes every leading slash, so "//Claim" also becomes "Claim". A null
            // path throws here.
            if (relativeUrl.StartsWith("/"))
            {
                relativeUrl = relativeUrl.TrimStart('/');
            }

            return relativeUrl;
        }
        #endregion

        #region GetDictionary
        /// <summary>
        /// Convert Properties of an object to a dictionary
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetDictionary(object values)
        {
            var dictionary = new Dictionary<string, string>();

            // Null yields an empty dictionary, which becomes an empty form body.
            if (values != null)
            {
                var properties = values.GetType().GetRuntimeProperties().ToList();

                if (properties.Any())
                {
                    foreach (var value in properties)
                    {
                        // Null property values are sent as empty strings, so the service cannot
                        // tell null apart from "".
                        dictionary.Add(value.Name, value.GetValue(values)?.ToString() ?? string.Empty);
                    }
                }
            }

            return dictionary;
        }
        #endregion

        #region GetQueryString

        /// <summary>
        /// Convert values to query string ('?key1=value1&key2=value2 ..')
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private string GetQueryString(object values)
        {
            var queryString = "";

            // No values means no '?' at all, and the path is sent bare.
            if (values == null)
            {
                return queryString;
            }

            var properties = values.GetType().GetRuntimeProperties().ToList();

            if (properties.Any())
            {
                // The first pair gets '?' and later pairs get '&'. For example, a=1 and b="x y"
                // give "?a=1&b=x%20y".
                var seperator = "?";

                foreach (var value in properties)
                {
                    // Escaping the value encodes '&', '=' and spaces, so one value cannot split
                    // into extra pairs. Null becomes an empty value.
                    queryString += seperator + value.Name + "=" + Uri.EscapeDataString(value.GetValue(values)?.ToString() ?? string.Empty);

                    seperator = "&";
                }
            }

            return queryString;
        }
        #endregion

        #region CallGet

        /// <summary>
        /// Execute action(function name) which pass to the method
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <returns>A T-object which is deserialized from the content of the response</returns>
        public T CallGet<T>(string methodName, object values)
        {
            return CallGet<T>(DefaultControllerPath, methodName, values);
        }

        /// <summary>
        /// Execute action(function name) which pass to the method
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="controllerPath"></param>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <returns>A T-object which is deserialized from the content of the response</returns>
        public T CallGet<T>(string controllerPath, string methodName, object values)
        {
            // Stays default(T) unless the status is a success. HTTP error statuses therefore give
            // null, 0 or false, while transport failures still throw inside an AggregateException.
            var result = default(T);

            controllerPath = FormatRelativeUrl(controllerPath);

            // An empty or whitespace controller path leaves just the method name, with no leading
            // '/'.
            var queryString = (!string.IsNullOrWhiteSpace(controllerPath) ? controllerPath + "/" : "") + methodName;

            queryString += GetQueryString(values);

            var response = HttpClient.GetAsync(queryString).Result;

            if (response.IsSuccessStatusCode)
            {     
                // The body is read and deserialized only on success.
                result = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);               
            }

            return result;
        }
        #endregion

        #region GetByteArray
        /// <summary>
        /// Execute action(function name) which pass to the method
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <returns>Return a byte [] array</returns>
        public byte[] GetByteArray(string methodName, object values)
        {
            return GetByteArray(DefaultControllerPath, methodName, values);
        }

        /// <summary>
        /// Execute action(function name) which pass to the method
        /// </summary>
        /// <param name="controllerPath"></param>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <returns>Return a byte [] array</returns>
        public byte[] GetByteArray(string controllerPath, string methodName, object values)
        {
            controllerPath = FormatRelativeUrl(controllerPath);

            var queryString = (!string.IsNullOrWhiteSpace(controllerPath) ? controllerPath + "/" : "") + methodName;

            queryString += GetQueryString(values);

            // GetByteArrayAsync throws on a non-success status, so this method throws where
            // CallGet would return a default value.
            return HttpClient.GetByteArrayAsync(queryString).Result;
        }
        #endregion

        #region PostWithFormValues
        
        /// <summary>
        /// Execute post action(function name) which pass to the method
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodName"></param>
        /// <param name="formValues">Valules to send within the request body as FormUrlEncoding</param>
        /// <param name="queryStringValues">Valules to send within the query string</param>
        /// <returns>A T-object which is deserialized from the content of the response</returns>
        public T PostWithFormValues<T>(string methodName, object formValues, object queryStringValues)
        {
            return PostWithFormValues<T>(DefaultControllerPath, methodName, formValues, queryStringValues);
        }

        /// <summary>
        /// Execute post action(function name) which pass to the method
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="controllerPath"></param>
        /// <param name="methodName"></param>
        /// <param name="formValues">Valules to send within the request body as FormUrlEncoding</param>
        /// <param name="queryStringValues">Valules to send within the query string</param>
        /// <returns>A T-object which is deserialized from the content of the response</returns>
        public T PostWithFormValues<T>(string controllerPath, string methodName, object formValues, object queryStringValues)
        {
            var result = default(T);

            // The controller path is used as given here, without FormatRelativeUrl, so callers of
            // this overload must not start it with '/'.
            var queryString = (!string.IsNullOrWhiteSpace(controllerPath) ? controllerPath + "/" : "") + methodName;

            queryString += GetQueryString(queryStringValues);

            var dictionary = GetDictionary(formValues);

            // FormUrlEncodedContent writes the dictionary as key=value pairs. With null formValues
            // the body is empty, but the POST is still sent.
            var response = HttpClient.PostAsync(queryString, new FormUrlEncodedContent(dictionary)).Result;

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }

            return result;
        }
        #endregion

        #region PostWithJsonValues

        /// <summary>
        /// Execute post action(function name) which pass to the method
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <param name="queryStringValues"></param>
        /// <returns>A T-object which is deserialized from the content of the response</returns>
        public T PostWithJsonValues<T>(string methodName, object values, object queryStringValues = null)
        {
            return PostWithJsonValues<T>(DefaultControllerPath, methodName, values, queryStringValues);
        }

        /// <summary>
        /// Execute post action(function name) which pass to the method
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="controllerPath"></param>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <param name="queryStringValues"></param>
        /// <returns>A T-object which is deserialized from the content of the response</returns>
        public T PostWithJsonValues<T>(string controllerPath, string methodName, object values, object queryStringValues)
        {
            var result = default(T);

            // controllerPath is not trimmed here, so it must not begin with '/'.
            var queryString = (!string.IsNullOrWhiteSpace(controllerPath) ? controllerPath + "/" : "") + methodName;

            queryString += GetQueryString(queryStringValues);

            // A null values object serializes to the text "null", which is still sent as the body.
            var json = JsonConvert.SerializeObject(values);
           
            // ByteArrayContent carries no content type of its own, so the header is set explicitly
            // for the body to be read as JSON.
            var httpContent = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(json));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = HttpClient.PostAsync(queryString, httpContent).Result;

            if (response.IsSuccessStatusCode)
            {
                result = JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
            }

            return result;
        }
        #endregion

        #region GetByteArrayByPostWithJsonValues
        /// <summary>
        /// Execute post action(function name) which pass to the method
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <param name="queryStringValues"></param>
        /// <returns>Return a byte [] array</returns>
        public byte[] GetByteArrayByPostWithJsonValues(string methodName, object values, object queryStringValues = null)
        {
            return GetByteArrayByPostWithJsonValues(DefaultControllerPath, methodName, values, queryStringValues);
        }

        /// <summary>
        /// Execute post action(function name) which pass to the method
        /// </summary>
        /// <param name="controllerPath"></param>
        /// <param name="methodName"></param>
        /// <param name="values"></param>
        /// <param name="queryStringValues"></param>
        /// <returns>Return a byte [] array</returns>
        public byte[] GetByteArrayByPostWithJsonValues(string controllerPath, string methodName, object values, object queryStringValues)
        {
            // Null, not an empty array, is what marks a non-success status, so callers must check
            // for null.
            byte[] result = null;

            // As with the other POST overloads, controllerPath is used untrimmed and must not
            // begin with '/'.
            var queryString = (!string.IsNullOrWhiteSpace(controllerPath) ? controllerPath + "/" : "") + methodName;

            queryString += GetQueryString(queryStringValues);

            var json = JsonConvert.SerializeObject(values);

            var httpContent = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(json));
            httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = HttpClient.PostAsync(queryString, httpContent).Result;

            if (response.IsSuccessStatusCode)
            {
                result = response.Content.ReadAsByteArrayAsync().Result;
            }

            return result;
        }
        #endregion
    }
}
