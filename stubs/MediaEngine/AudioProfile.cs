// Stand-in for the maker's profile manager (FMProfileManager.AudioProfile): what an audio encoder takes, from a
// table of limits written for ffmpeg's encoders.
using System.Collections.Generic;
using System.Linq;

namespace FMProfileManager
{
    /// <summary>
    /// What an audio encoder takes: channels, sample rates, sample sizes and bitrates. The properties describe the
    /// wanted output; SetFilter narrows the lists to the encoder named by CodecsGUID.
    /// </summary>
    public class AudioProfile
    {
        private static readonly Dictionary<string, AudioCodecLimits> Encoders = new Dictionary<string, AudioCodecLimits>
        {
            { "libmp3lame", new AudioCodecLimits(new byte[] { 1, 2 }, new[] { 8000, 11025, 12000, 16000, 22050, 24000, 32000, 44100, 48000 }, new byte[] { 16 },
                new[] { 32000, 40000, 48000, 56000, 64000, 80000, 96000, 112000, 128000, 160000, 192000, 224000, 256000, 320000 }, false) },
            { "aac", new AudioCodecLimits(new byte[] { 1, 2, 6 }, new[] { 8000, 11025, 12000, 16000, 22050, 24000, 32000, 44100, 48000 }, new byte[] { 16 }, new int[0], false) },
            { "wmav2", new AudioCodecLimits(new byte[] { 1, 2 }, new[] { 22050, 32000, 44100, 48000 }, new byte[] { 16 }, new int[0], false) },
            { "libvorbis", new AudioCodecLimits(new byte[] { 1, 2, 6 }, new[] { 22050, 32000, 44100, 48000 }, new byte[] { 16 }, new int[0], true) },
            { "pcm_s16le", new AudioCodecLimits(new byte[] { 1, 2, 6, 8 }, new int[0], new byte[] { 16 }, new int[0], true) },
        };

        private AudioCodecLimits _filtered;

        public int GUIView { get; set; }
        public string Format { get; set; }
        public string Group { get; set; }
        public string CodecsGUID { get; set; }
        public byte Channels { get; set; }
        public int SamplePerSec { get; set; }
        public byte BitsPerSample { get; set; }

        public void SetDefaultProperties()
        {
            GUIView = 0;
            Format = null;
            Group = null;
            CodecsGUID = null;
            Channels = 0;
            SamplePerSec = 0;
            BitsPerSample = 0;
            _filtered = null;
        }

        public void SetFilter()
        {
            AudioCodecLimits limits;
            _filtered = CodecsGUID != null && Encoders.TryGetValue(CodecsGUID, out limits) ? limits : null;
        }

        /// <summary>An encoder without fixed bitrates takes any</summary>
        public bool isAnyBitrate(string codecStr)
        {
            AudioCodecLimits limits;
            return codecStr != null && Encoders.TryGetValue(codecStr, out limits) && limits.AnyBitrate;
        }

        public List<byte> GetChannels()
        {
            return _filtered == null ? new List<byte>() : _filtered.Channels.ToList();
        }

        public List<int> GetSamplePerSec()
        {
            return _filtered == null ? new List<int>() : _filtered.SampleRates.ToList();
        }

        public List<byte> GetBitsPerSample()
        {
            return _filtered == null ? new List<byte>() : _filtered.SampleSizes.ToList();
        }

        /// <summary>Bitrates in bits per second</summary>
        public List<int> GetBytesPerSec()
        {
            return _filtered == null ? new List<int>() : _filtered.Bitrates.ToList();
        }

        private sealed class AudioCodecLimits
        {
            public AudioCodecLimits(byte[] channels, int[] sampleRates, byte[] sampleSizes, int[] bitrates, bool anyBitrate)
            {
                Channels = channels;
                SampleRates = sampleRates;
                SampleSizes = sampleSizes;
                Bitrates = bitrates;
                AnyBitrate = anyBitrate;
            }

            public byte[] Channels { get; private set; }
            public int[] SampleRates { get; private set; }
            public byte[] SampleSizes { get; private set; }
            public int[] Bitrates { get; private set; }
            public bool AnyBitrate { get; private set; }
        }
    }
}
