/*
 * Exception that keeps the HTTP status of a failed request next to its message.
 */
using System;
using System.Net;

namespace Spielbericht.Exceptions
{
    public class ResponseException : Exception
    {
        public HttpStatusCode Status { get; set; }
        public ResponseException(HttpStatusCode status, String message) : base(message)
        {
            this.Status = status;
        }
    }
}
