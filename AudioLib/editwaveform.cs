using System;
using System.Windows.Forms;

namespace AudioLib
{
	#region Interafe
	/// <summary>
	/// Contract for a settings page. DoSetInitialValues loads the current values into the control,
	/// DoApply commits them, and ConfigChange is raised when an edit is made. The interfaces below
	/// add the object being edited.
	/// </summary>
	public interface IConfigControl
	{
		/// <summary>
		/// This method will be called when the user calls the apply button.
		/// </summary>
		void DoApply();
		/// <summary>
		/// This method will be called when object is to initialize it's value.
		/// </summary>
		void DoSetInitialValues();
		/// <summary>
		/// Retrive the configure control
		/// </summary>
		System.Windows.Forms.Control ConfigControl { get;}
		/// <summary>
		/// Determines the components displayname in the configure control.
		/// </summary>
		string ControlName { get;}
		/// <summary>
		/// This event will the Raised when the components configrue changed.
		/// </summary>
		event EventHandler ConfigChange;
	}
	/// <summary>
	/// Configure control that edits an audio writer configuration.
	/// </summary>
	public interface IEditAudioWriterConfig : IConfigControl
	{
		/// <summary>
		/// The audio writer configuration being edited.
		/// </summary>
		clsAudioWriterConfig Config { get; set;}
	}
	/// <summary>
	/// Configure control that edits a wave format.
	/// </summary>
	public interface IEditFormat : IConfigControl
	{
		/// <summary>
		/// The wave format being edited.
		/// </summary>
		clsWaveFormat Format { get; set;}
	}
	#endregion Interafe
}
