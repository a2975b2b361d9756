/*
 * Turns REST responses or other Result values into one result type that also keeps an HTTP status
 * code. The generic subclass adds the deserialized response data.
 */
using System.Net;
using RestSharp;

namespace ZendaRo.Services.GalsanorApi
{
    public class GalsanorApiResult : Result
    {
        public static readonly GalsanorApiResult SuccessResult = new GalsanorApiResult(HttpStatusCode.OK);

        /// <summary>
        /// Any status from 200 to 299 gives a null error; any other status, e.g. 404, gives the
        /// text "HTTP Error: NotFound".
        /// </summary>
        public GalsanorApiResult(HttpStatusCode statusCode) : base(
            (int)statusCode >= 200 && (int)statusCode < 300 ?
                null :
                $"HTTP Error: {statusCode}")
        {
            StatusCode = statusCode;
        }
        public GalsanorApiResult(IRestResponse response) : this(response.StatusCode) { }

        /// <summary>
        /// Maps a non-HTTP result onto a status: success becomes OK and any failure becomes
        /// InternalServerError, and the original error text is kept.
        /// </summary>
        public GalsanorApiResult(Result result) : base(result.Error)
        {
            StatusCode = result.IsSuccess ?
                HttpStatusCode.OK :
                HttpStatusCode.InternalServerError;
        }

        public HttpStatusCode StatusCode { get; private set; }

        public override string ToString()
        {
            return $"{nameof(GalsanorApiResult)}: StatusCode {StatusCode} {ResultString}";
        }
    }

    public class GalsanorApiResult<T> : GalsanorApiResult where T: class
    {
        public readonly T Data;

        /// <summary>
        /// This constructor copies only status and error, so Data stays null.
        /// </summary>
        public GalsanorApiResult(GalsanorApiResult result) : base(result) { }

        public GalsanorApiResult(IRestResponse<T> response) : base(response)
        {
            Data = response.Data;
        }
    }
}
