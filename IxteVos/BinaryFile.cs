namespace IxteVos
{
	using System;
	using System.Linq;

	using TAPILAN.Structs;

/// <summary>
/// A binary file representation that was added solely for ONE TYPE of otp file. This class SHOULD NOT be used for anything else.
/// </summary>
public class BinaryFile : RegularFile
{
    /// <summary>
    /// Raw bytes; the base class content holds the same data as Base64.
    /// </summary>
    public byte[] Data { get; protected set; }

    public BinaryFile(string fileName)
        : base(fileName)
    {
        this.Data = new byte[0];
    }

    /// <summary>
    /// fileContent must be Base64; invalid input throws FormatException.
    /// </summary>
    public BinaryFile(string fullFileName, string fileContent)
        : this(fullFileName, System.Convert.FromBase64String(fileContent))
    {
    }

    public BinaryFile(string fullFileName, byte[] fileContent)
        : base(fullFileName, System.Convert.ToBase64String(fileContent))
    {
        this.Data = fileContent;
    }

    /// <summary>
    /// Only another BinaryFile can match, and only with an identical byte sequence.
    /// </summary>
    public override bool CompareTo(FFSFile file)
    {
        bool res = false;

        if (!(file is BinaryFile))
        {
            res = false;
        }
        else
        {
            res = (this.Data).SequenceEqual(((BinaryFile)file).Data);
        }

        return res;
    }

    public override string GetValue(string section, string field)
    {
        throw new System.NotSupportedException();
    }

    public override bool RemoveValue(string section, string field)
    {
        throw new System.NotSupportedException();
    }

    public override void SetValue(string section, string field, string value)
    {
        throw new System.NotSupportedException();
    }

    // need to override this because datacd can contain binary files
    public override string ToString()
    {
        return System.Convert.ToBase64String(this.Data);
    }
}
}
