using System;

namespace C1.Win.C1Spell
{
	/// <summary>
	/// The result of SpellFileAccessor.Open.
	/// </summary>
	internal enum FileStatus
	{
		Ok,
		FileNotFound,
		CannotOpenFile
	}

	/// <summary>
	/// The kind of value SpellFileAccessor reads or writes.
	/// </summary>
	internal enum BinaryValueKind
	{
		TypeBool,
		TypeInt,
		TypeLong,
		TypeShort,
		TypeFloat,
		TypeDouble,
		TypeByte,
		TypeChar,
		TypeBytes,
		TypeChars
	}
}
