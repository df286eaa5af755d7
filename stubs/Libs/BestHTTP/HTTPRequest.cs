// Replacement for BestHTTP (an asset-store HTTP library): real HTTP through HttpClient, callbacks on the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get = 0
    }

    /// <summary>
    /// Called on the frame loop when a request ends; the response is null when the request failed
    /// (no connection, timeout), as BestHTTP does.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public sealed class HTTPRequest
    {
        // No proxy: the stand-in only talks to this machine.
        private static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(60)
        };

        private readonly HTTPMethods _methodType;
        private readonly OnRequestFinishedDelegate _callback;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            _methodType = methodType;
            _callback = callback;
        }

        public Uri Uri { get; private set; }

        public void SetHeader(string name, string value)
        {
            _headers[name] = value;
        }

        /// <summary>
        /// Starts the request in the background and returns at once; may be called again on the
        /// same request to send it again.
        /// </summary>
        public HTTPRequest Send()
        {
            Task.Run(SendAsync);
            return this;
        }

        private async Task SendAsync()
        {
            HTTPResponse response;
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(_methodType.ToString().ToUpperInvariant()), Uri))
                {
                    foreach (var header in _headers)
                    {
                        // Content headers (Content-Type) have no place on a request without a body.
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (var answer = await _client.SendAsync(message).ConfigureAwait(false))
                    {
                        var data = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data);
                    }
                }
            }
            catch (Exception)
            {
                response = null;
            }
            if (_callback != null)
            {
                EngineHost.Post(() => _callback(this, response));
            }
        }
    }
}
