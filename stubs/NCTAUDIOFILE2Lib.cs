// Stand-in for the audio-file component (NCTAUDIOFILE2Lib): reads PCM WAV files as 16-bit
// samples and writes MP3 files by handing the samples to lame. Register is the vendor's
// licence call: here it keeps no key and unlocks nothing.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace NCTAUDIOFILE2Lib
{
    /// <summary>
    /// Imitates the audio-file component. A WAV file is read by calling OpenFile, then ReadFile
    /// until it gives an empty array, then CloseFile. An MP3 file is made by calling CreateFile and
    /// SetFormatMP3, then WriteFile for each block of samples, which the stub buffers in memory,
    /// and finally CloseFile, which runs lame on those samples.
    /// </summary>
    public enum FormatTypeConstants { FORMAT_UNKNOWN = 0, FORMAT_WAV = 1, FORMAT_MP3 = 2 }
    public enum FlagOpen { FILE_READ = 0, FILE_WRITE = 1 }
    public enum FrequencyConstants { FREQ_44100 = 44100 }
    public enum BitrateConstants { BITRATE_160 = 160 }
    public enum ChannelsConstants { MODE_MONO = 1, MODE_STEREO = 2 }

    public interface AudioFile2
    {
        void Register(string UserName, string Key);
        void OpenFile(string FileName, FormatTypeConstants Format, FlagOpen Flag);
        void CreateFile(string FileName, FormatTypeConstants Format);
        void SetFormatMP3(FrequencyConstants Frequency, BitrateConstants Bitrate, ChannelsConstants Channels);
        void SetFormatArray(int Frequency, int Channels);
        int ArrayFrequency { get; }
        int ArrayChannels { get; }
        int nChannels { get; }
        int nSamples { get; }
        Array ReadFile(int Samples);
        void WriteFile(ref Array Data);
        void CloseFile();
    }

    public class AudioFile2Class : AudioFile2
    {
        private BinaryReader objReader;
        private int iBits;
        private long lDataEnd;
        private string strTarget;
        private MemoryStream objSamples;
        private int iBitrate;

        public int ArrayFrequency { get; private set; }
        public int ArrayChannels { get; private set; }
        public int nChannels { get { return ArrayChannels; } }
        public int nSamples { get; private set; }

        public void Register(string UserName, string Key) { }

        /// <summary>
        /// Reads a RIFF/WAVE file's fmt and data chunks; only PCM is understood.
        /// </summary>
        public void OpenFile(string FileName, FormatTypeConstants Format, FlagOpen Flag)
        {
            objReader = new BinaryReader(File.OpenRead(FileName));
            if (new string(objReader.ReadChars(4)) != "RIFF") throw new InvalidDataException("Not a WAV file: " + FileName);
            objReader.ReadInt32();
            objReader.ReadChars(4);
            while (true)
            {
                string strChunk = new string(objReader.ReadChars(4));
                int iSize = objReader.ReadInt32();
                if (strChunk == "fmt ")
                {
                    if (objReader.ReadInt16() != 1) throw new InvalidDataException("Not PCM: " + FileName);
                    ArrayChannels = objReader.ReadInt16();
                    ArrayFrequency = objReader.ReadInt32();
                    objReader.ReadBytes(6);
                    iBits = objReader.ReadInt16();
                    objReader.ReadBytes(iSize - 16);
                }
                else if (strChunk == "data")
                {
                    // sox leaves the size unset when it writes to a pipe: the data runs to the end.
                    long lSize = iSize <= 0 ? objReader.BaseStream.Length - objReader.BaseStream.Position : iSize;
                    lDataEnd = objReader.BaseStream.Position + lSize;
                    nSamples = (int)(lSize / (iBits / 8) / ArrayChannels);
                    return;
                }
                else
                {
                    objReader.ReadBytes(iSize);
                }
            }
        }

        /// <summary>
        /// Up to Samples frames, interleaved, as 16-bit values; empty at the end of the file.
        /// </summary>
        public Array ReadFile(int Samples)
        {
            long lLeft = (lDataEnd - objReader.BaseStream.Position) / (iBits / 8);
            short[] arrData = new short[Math.Min(lLeft, (long)Samples * ArrayChannels)];
            for (int i = 0; i < arrData.Length; i++)
            {
                arrData[i] = iBits == 8 ? (short)((objReader.ReadByte() - 128) << 8) : objReader.ReadInt16();
            }
            return arrData;
        }

        public void SetFormatMP3(FrequencyConstants Frequency, BitrateConstants Bitrate, ChannelsConstants Channels)
        {
            ArrayFrequency = (int)Frequency;
            ArrayChannels = (int)Channels;
            iBitrate = (int)Bitrate;
        }

        public void SetFormatArray(int Frequency, int Channels)
        {
            ArrayFrequency = Frequency;
            ArrayChannels = Channels;
        }

        public void CreateFile(string FileName, FormatTypeConstants Format)
        {
            strTarget = FileName;
            objSamples = new MemoryStream();
        }

        public void WriteFile(ref Array Data)
        {
            BinaryWriter objWriter = new BinaryWriter(objSamples);
            foreach (short iSample in Data) objWriter.Write(iSample);
        }

        /// <summary>
        /// A file being written is encoded here: lame takes the samples as raw 16-bit PCM.
        /// </summary>
        public void CloseFile()
        {
            if (objReader != null) objReader.Close();
            objReader = null;
            if (strTarget == null) return;
            ProcessStartInfo objInfo = new ProcessStartInfo("lame", string.Format(CultureInfo.InvariantCulture,
                "--quiet -r -s {0} --bitwidth 16 --signed --little-endian -m {1} -b {2} - \"{3}\"",
                ArrayFrequency / 1000.0, ArrayChannels == 1 ? "m" : "j", iBitrate, strTarget));
            objInfo.UseShellExecute = false;
            objInfo.RedirectStandardInput = true;
            using (Process objLame = Process.Start(objInfo))
            {
                Stream objInput = objLame.StandardInput.BaseStream;
                objSamples.WriteTo(objInput);
                objInput.Close();
                objLame.WaitForExit();
                if (objLame.ExitCode != 0) throw new IOException("lame failed with exit code " + objLame.ExitCode);
            }
            strTarget = null;
        }
    }
}
