/*
 * Declares a synchronous HTTP helper that exposes its HttpClient and offers GET, form POST and
 * JSON POST calls, returning either a value of the requested type T or raw bytes. Each call has
 * two overloads, one of which adds a controllerPath ahead of methodName. Parameter values are
 * passed as plain objects, so their shape is not checked at compile time.
 */
using System.Net.Http;

namespace LantaZa.Data.Interfaces
{
    public interface IHttpHelper
    {
        /// <summary>
        /// The underlying client is exposed directly, so callers can reach it beside the helper
        /// methods.
        /// </summary>
        HttpClient HttpClient { get; }

        T CallGet<T>(string methodName, object values);

        T CallGet<T>(string controllerPath, string methodName, object values);

        byte[] GetByteArray(string methodName, object values);

        byte[] GetByteArray(string controllerPath, string methodName, object values);

        T PostWithFormValues<T>(string methodName, object formValues, object queryStringValues);

        T PostWithFormValues<T>(string controllerPath, string methodName, object formValues, object queryStringValues);

        /// <summary>
        /// Only this overload and the short GetByteArrayByPostWithJsonValues default
        /// queryStringValues to null; the form POST overloads and the controllerPath overloads
        /// require it.
        /// </summary>
        T PostWithJsonValues<T>(string methodName, object values, object queryStringValues = null);

        T PostWithJsonValues<T>(string controllerPath, string methodName, object values, object queryStringValues);

        byte[] GetByteArrayByPostWithJsonValues(string methodName, object values, object queryStringValues = null);

        byte[] GetByteArrayByPostWithJsonValues(string controllerPath, string methodName, object values, object queryStringValues);
    }
}
