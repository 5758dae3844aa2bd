using System;

namespace AudioLib
{
	/// <summary>
	/// A wave format, edited through IEditFormat.
	/// </summary>
	public class clsWaveFormat
	{
	}
}
