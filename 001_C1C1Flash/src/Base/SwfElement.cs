namespace C1.C1Flash.Base
{
	#region ** SwfElement

	/// <summary>
	/// Anything that writes itself to a SWF stream: tags, records and action records.
	/// </summary>
	internal interface SwfElement
	{
		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		void WriteToSWFStream(FSWFStream stream);
	}

	#endregion
}
