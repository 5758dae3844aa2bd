using System;
 
 

namespace AudioLib
{
	/// <summary>
	/// Determines the Mode of MP3
	/// </summary>
	public enum MpegMode:uint
	{
		/// <summary>
		/// STEREO
		/// </summary>
		STEREO = 0,
		/// <summary>
		/// JOINT_STEREO
		/// </summary>
		JOINT_STEREO = 1,
		/// <summary>
		/// DUAL_CHANNEL
		/// </summary>
		DUAL_CHANNEL = 2,
		/// <summary>
		/// MONO
		/// </summary>
		MONO = 3,
		/// <summary>
		/// NOT_SET
		/// </summary>
		NOT_SET = 4,
		/// <summary>
		/// MAX_INDICATOR
		/// </summary>
		MAX_INDICATOR = 5      // Don't use this! It's used for checking for invalid data in apps!
	}
	/// <summary>
	/// Determines the type of method to be used for Variable Bit Rate.
	/// It must be one of VBR_METHOD
	/// </summary>
    public enum VBRMETHOD{
       /// <summary>
       /// VBR_METHOD_NONE
       /// </summary>
       VBR_METHOD_NONE     = -1,
       /// <summary>
       /// VBR_METHOD_DEFAULT
       /// </summary>
       VBR_METHOD_DEFAULT  =  0,
       /// <summary>
       /// VBR_METHOD_OLD
       /// </summary>
       VBR_METHOD_OLD      =  1,
       /// <summary>
       /// VBR_METHOD_NEW
       /// </summary>
       VBR_METHOD_NEW      =  2,
       /// <summary>
       /// VBR_METHOD_MTRH
       /// </summary>
       VBR_METHOD_MTRH     =  3,
       /// <summary>
       /// VBR_METHOD_ABR
       /// </summary>
       VBR_METHOD_ABR      =  4
	}
	/// <summary>
	/// Determines the wave sample format.
	/// </summary>
    public enum WaveFormats
    {
		/// <summary>
		/// These are the standard wave format tags, 1 for integer PCM and 3 for IEEE float. Any
		/// header written from these values depends on them staying unchanged.
		/// </summary>
		Pcm = 1, 
        /// <summary>
        /// Float samples are 32-bit IEEE values, unlike integer PCM.
        /// </summary>
        Float=3

    };
	/// <summary>
	/// Configurable parameters for encoding MP3.
	/// </summary>
	[Serializable]public struct MP3
	{
       /// <summary>
       /// 8, 11.025, 12, 16, 22.05, 24, 32, 44.1 and 48 KHz sample rates are supported only
       /// </summary>
       public uint dwSampleRate;
       /// <summary>
       /// STEREO, JOINT_STEREO, DUAL_CHANNEL or MONO. If omitted, the encoding engine chooses the best mode.
       /// </summary>
       public Byte byMode;
       /// <summary>
       /// CBR:  8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 192, 224, 256 &amp; 320
       ///       VBR: 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256 &amp; 320 kbits per second
       /// </summary>
       public ushort wBitrate;
       /// <summary>
       /// These four are declared int, not bool, so each takes four bytes.
       /// </summary>
       public int bPrivate;
       /// <summary>
       /// The struct is Serializable, so renaming or retyping any field breaks reading data
       /// serialized before the change.
       /// </summary>
       public int bCRC;
       public int bCopyright;
       public int bOriginal;
	}
	/// <summary>
	/// Configurable parameters for encoding AAC.
	/// </summary>
	[Serializable]public struct ACC{
       /// <summary>
       /// 8, 11.025, 12, 16, 22.05, 24, 32, 44.1 and 48 KHz sample rates are supported only
       /// </summary>
       public uint dwSampleRate;
       /// <summary>
       /// STEREO, JOINT_STEREO, DUAL_CHANNEL or MONO.If omitted, the encoding engine chooses the best mode.
       /// </summary>
       public Byte byMode;
       /// <summary>
       /// CBR:  8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 192, 224, 256 &amp; 320
       ///       VBR:  32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256 &amp; 320 kbits per second
       /// </summary>
       public ushort wBitrate;
       /// <summary>
       ///   Specify zero for direct PCM pass-through(M4A/MP4 file type only)
	   ///   Specify one for ADTS AAC pass-through(raw data must have ADTS header)
	   ///   Specify two for LATM AAC pass-through(M4A/MP4 file type only)
	   ///   Specify three for LOAS AAC pass-through(M4A/MP4 file type only)
       /// </summary>
       public Byte byEncodingMethod;
	}
}
