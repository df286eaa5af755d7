// Replacement for BestHTTP (an asset-store HTTP library): the answer of a finished request.
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private readonly int _statusCode;
        private readonly byte[] _data;

        internal HTTPResponse(int statusCode, string message, byte[] data)
        {
            _statusCode = statusCode;
            Message = message;
            _data = data;
        }

        /// <summary>True for a 2xx status.</summary>
        public bool IsSuccess
        {
            get { return _statusCode >= 200 && _statusCode < 300; }
        }

        /// <summary>The status line's reason phrase.</summary>
        public string Message { get; private set; }

        public string DataAsText
        {
            get { return Encoding.UTF8.GetString(_data); }
        }

        /// <summary>A texture for the body; the engine stand-in keeps no pixels, so the bytes are not decoded.</summary>
        public Texture2D DataAsTexture2D
        {
            get { return new Texture2D(0, 0); }
        }
    }
}
