/*
 * Writes zip archives straight to an output stream through a write-only wrapper that counts bytes
 * to report Position. ProcessAsync creates one entry per ZipFileEntry in enumeration order, copies
 * that entry's stream in and disposes it. TrackablePositionStream forwards each write to the
 * underlying stream while keeping a running total.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace Sytaro.DigitalIdPackageGenerator.Utils
{
    public static class ZipSteamer
    {
        /// <summary>
        /// Stream a collection of streams to a zip file without intermediary storage.
        /// </summary>
        public static async Task ProcessAsync(IEnumerable<ZipFileEntry> zipEntries, Stream outputStream)
        {
            // Entries are written one at a time, and the archive is finalized when the using block
            // ends; the caller's stream is left open.
            using (var archive = new ZipArchive(new TrackablePositionStream(outputStream), ZipArchiveMode.Create, true))
            {
                foreach (var zipEntry in zipEntries)
                {
                    var archiveEntry = archive.CreateEntry(zipEntry.Name);
                   
                    using(zipEntry.Stream)
                        using(var entryStream = archiveEntry.Open())
                        {
                            await zipEntry.Stream.CopyToAsync(entryStream);  
                        }
                }
            }
        }
    }

    public class ZipFileEntry
    {
        public string Name { get; set; }
        public Stream Stream { get; set; }
    }

    public class TrackablePositionStream : Stream
    {
        private readonly Stream _stream;
        /// <summary>
        /// Counts the bytes passed to Write. It starts at 0, so Position is relative to where the
        /// wrapper began, not to the wrapped stream's own offset.
        /// </summary>
        private long _position = 0;

        public TrackablePositionStream(Stream stream)
        {
            _stream = stream;
        }

        public override void Flush()
        {
            _stream.FlushAsync().Wait();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // The count is updated first, then the write is forwarded synchronously by blocking on
            // the async call.
            _position += count;
            _stream.WriteAsync(buffer, offset, count).Wait();
        }

        /// <summary>
        /// Reports a write-only, non-seekable stream, which matches Seek, SetLength, Read and the
        /// Position setter being unsupported.
        /// </summary>
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => _stream.CanWrite;
        public override long Length => _stream.Length;
        public override long Position
        {
            get => _position;
            set => throw new NotImplementedException();
        }
    }
}
