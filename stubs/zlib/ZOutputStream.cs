// Stands in for zlib.ZOutputStream of the zlib.net package (not served): inflates zlib data on System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    /// <summary>
    /// Inflating stream: the zlib data written to it is kept and finish() inflates it into the
    /// output stream. The 2-byte zlib header is skipped; DeflateStream reads the raw deflate
    /// data after it and stops at its last block, so the Adler-32 trailer is left unread.
    /// </summary>
    public class ZOutputStream : Stream
    {
        private Stream output;
        private MemoryStream zData = new MemoryStream();

        public ZOutputStream(Stream output)
        {
            this.output = output;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            zData.Write(buffer, offset, count);
        }

        public virtual void finish()
        {
            zData.Position = 2;
            using (DeflateStream inflater = new DeflateStream(zData, CompressionMode.Decompress, true))
            {
                inflater.CopyTo(output);
            }
            zData.SetLength(0);
            output.Flush();
        }

        public override void Flush()
        {
            output.Flush();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
