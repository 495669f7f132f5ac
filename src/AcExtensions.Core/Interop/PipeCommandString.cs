/*
 * Sends and receives strings over one shared stream; each string carries a length prefix, so one
 * ReadString returns exactly one written string.
 */
using System.IO;

namespace Interop
{
	/// <summary>
	/// length-prefixed strings on a pipe
	/// </summary>
	internal class PipeCommandString
	{
		private BinaryReader _Reader;
		private BinaryWriter _Writer;

		public PipeCommandString(Stream _ioStream)
		{
			_Reader = new BinaryReader(_ioStream);
			_Writer = new BinaryWriter(_ioStream);
		}
		public string ReadString()
		{
			return _Reader.ReadString();
		}
		public void WriteString(string _String)
		{
			_Writer.Write(_String);
			// Flushing after every write lets a peer blocked in ReadString receive the string
			// straight away.
			_Writer.Flush();
		}
	}
}
