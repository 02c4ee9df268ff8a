/*
 * Wraps another HttpContent so that sending it reports progress: headers are copied from the inner
 * content up front, and serialization streams the inner content in fixed-size chunks. After each
 * chunk is read, and before it is written, the callback receives the bytes sent so far and the
 * total length. Disposing the wrapper also disposes the inner content.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Communicator
{
    internal class ProgressableContent : HttpContent
    {
        /// <summary>
        /// Example: a 50000-byte body is read as 20480, 20480 and 9040 bytes, reporting (20480,
        /// 50000), (40960, 50000) and (50000, 50000).
        /// </summary>
        private const int DefaultBufferSize = 20480;
        private readonly HttpContent _content;
        private readonly int _bufferSize;
        private readonly Action<long, long> _progress;

        public ProgressableContent(HttpContent content, Action<long, long> progress) :
            this(content, DefaultBufferSize, progress)
        {
        }

        public ProgressableContent(HttpContent content, int bufferSize, Action<long, long> progress)
        {
            // Zero or negative sizes are rejected, as no chunk could then be read.
            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferSize));
            }

            _content = content ?? throw new ArgumentNullException(nameof(content));
            _bufferSize = bufferSize;
            _progress = progress;

            // Copying the inner headers makes the outgoing request carry the inner Content-Type
            // and Content-Length.
            foreach (var h in content.Headers)
            {
                Headers.Add(h.Key, h.Value);
            }
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext? context)
            => Task.Run(async () =>
            {
                var buffer = new byte[_bufferSize];
                // When the inner content has no Content-Length, size stays 0 and the callback
                // receives 0 as the total.
                TryComputeLength(out var size);
                var uploaded = 0;

                using (var input = await _content.ReadAsStreamAsync())
                {
                    while (true)
                    {
                        // ReadAsync returns 0 at end of stream, which ends the loop.
                        var length = await input.ReadAsync(buffer, 0, buffer.Length);
                        if (length <= 0)
                        {
                            break;
                        }

                        uploaded += length;
                        _progress?.Invoke(uploaded, size);

                        await stream.WriteAsync(buffer, 0, length);
                        await stream.FlushAsync();
                    }
                }

                await stream.FlushAsync();
            });

        protected override bool TryComputeLength(out long length)
        {
            // Reports the inner Content-Length, or 0 together with false when the inner content
            // has none.
            length = _content.Headers.ContentLength ?? 0;

            return _content.Headers.ContentLength.HasValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _content.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
