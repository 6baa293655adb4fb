/*
 * Buffers one section of an output file in memory. PostFile.WriteAllSections writes the Header,
 * then the buffered body, then each sub-section in turn, then the Footer, and disposes each
 * section once it is written.
 */
using System.Collections.Generic;
using System.IO;

namespace Raltevio.Processor.Common.Default.PostProcessor
{
	internal class FileSection : System.IDisposable
	{
		internal string Header { get; set; } = string.Empty;
		internal string Footer { get; set; } = string.Empty;
		
		internal MemoryStream MemoryStream { get; } = new MemoryStream();
		internal List<FileSection> SubFileSections { get; } = new List<FileSection>();

		internal FileSection()
		{
			// AutoFlush sends every write straight into MemoryStream, so the buffer is complete
			// when it is copied out, with no explicit Flush.
			StreamWriter = new StreamWriter(MemoryStream) { AutoFlush = true };
		}

		internal StreamWriter StreamWriter { get; }

		public void Dispose()
		{
			StreamWriter?.Dispose();
			MemoryStream?.Dispose();
		}
	}
}
