// Stand-in for the zlib library (ComponentAce zlib): a zlib-format output stream over System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib {
	public class ZOutputStream : IDisposable {
		private readonly ZLibStream _stream;

		// level as zlib counts it: 0 stores, 1 to 9 trade speed for size.
		public ZOutputStream(Stream output, int level) {
			CompressionLevel cl = level == 0 ? CompressionLevel.NoCompression
				: level < 6 ? CompressionLevel.Fastest
				: level < 9 ? CompressionLevel.Optimal
				: CompressionLevel.SmallestSize;
			_stream = new ZLibStream(output, cl);
		}

		public void Write(byte[] buffer, int offset, int count) {
			_stream.Write(buffer, offset, count);
		}

		// Writes the final block and closes the stream underneath, as zlib's close does.
		public void Dispose() {
			_stream.Dispose();
		}
	}
}
