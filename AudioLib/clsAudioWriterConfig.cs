using System;

namespace AudioLib
{
	/// <summary>
	/// An audio writer's configuration, edited through IEditAudioWriterConfig.
	/// </summary>
	public class clsAudioWriterConfig
	{
	}
}
