namespace IxteVos
{
	using TAPILAN.Structs;

	/// <summary>
	/// General representation of a File containing simply a content sting. Used as part of a list of files to be written to FFS.
	/// </summary>
	public abstract class FFSFile
	{
#pragma warning disable 108
		/// <summary>
		/// Name used for virtual-file lookups and duplicate checks; FullFileName is the path used
		/// for raw reads and writes.
		/// </summary>
		public abstract string FileName { get; protected set; }
#pragma warning restore 108

		public abstract string FullFileName { get; protected set; }

		public abstract override string ToString();

		/// <summary>
		/// Equality check used to verify a write against what is read back.
		/// </summary>
		public abstract bool CompareTo(FFSFile file);

		public abstract string GetValue(string section, string field);

		public abstract void SetValue(string section, string field, string value);

		public abstract bool RemoveValue(string section, string field);
	}
}
