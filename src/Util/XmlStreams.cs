using System;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;

namespace QuataTro.Util
{
	/// <summary>
	/// A file stream that, when asked to, first keeps a copy of the file it is about to overwrite
	/// beside it, named "Backup of &lt;name&gt;".
	/// </summary>
	public class FileStreamWithWriteBackup : FileStream
	{
		public FileStreamWithWriteBackup(string path, bool autoBackup, FileMode mode, FileAccess access, FileShare share)
			: base(Backup(path, autoBackup), mode, access, share)
		{
		}

		private static string Backup(string path, bool autoBackup)
		{
			if (autoBackup && File.Exists(path))
			{
				string backupName = String.Format(GlobalResources.BackupOf, Path.GetFileName(path));
				File.Copy(path, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), backupName), true);
			}
			return path;
		}
	}

	/// <summary>
	/// The product's zip output stream (SharpZipLib's): closing it finishes the archive and closes
	/// the stream it writes to.
	/// </summary>
	public class GEZipOutputStream : ZipOutputStream
	{
		public GEZipOutputStream(Stream baseOutputStream)
			: base(baseOutputStream)
		{
		}
	}

	/// <summary>
	/// A memory stream that keeps what is written to it and, when closed, writes it all to its target
	/// stream, then closes the target if asked to.
	/// </summary>
	public class TempMemoryStream : MemoryStream
	{
		private Stream m_Target;
		private bool m_CloseTarget;

		public TempMemoryStream(Stream target, bool closeTarget)
		{
			m_Target = target;
			m_CloseTarget = closeTarget;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_Target != null)
			{
				Stream target = m_Target;
				m_Target = null;
				WriteTo(target);
				if (m_CloseTarget)
					target.Close();
				else
					target.Flush();
			}
			base.Dispose(disposing);
		}
	}
}
