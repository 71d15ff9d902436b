/*
 * Builds, edits, loads and saves RIFF/WAVE audio held as up to four channels of integer samples.
 * Header fields live in four chunk objects. Samples exist in two forms: interleaved little-endian
 * bytes in the data chunk, and per-channel int arrays. The two forms are synced only by
 * ExtractIntoChannels and MixChannels. To create audio, set channel count, sample rate and bit
 * depth, then call InitByLength or InitByDuration to size the data, fix the header and allocate
 * channels; LoadStream instead parses a file and splits its data into channels. The Process
 * methods edit channel samples in place, and GenerateWaveData (also run by SaveStream)
 * re-interleaves them and assembles the byte image the getters return.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Dorvilin
{
    public class DorvilinWav
    {
        /// <summary>
        /// Tag values for the fmt chunk's format field; Init writes the extensible tag when the
        /// depth is 24 bits, while LoadStream stores whatever tag the file holds without comparing
        /// it to these.
        /// </summary>
        private const int WaveFormatPcm = 0x01;
        private const int WaveFormatIeeeFloat = 0x03;
        private const int WaveFormatAlaw = 0x06;
        private const int WaveFormatMulaw = 0x07;
        private const int WaveFormatExtensible = 0xFFFE;

        /// <summary>
        /// Complete file image, headers included, built by GenerateCanonicalWaveData; it stays null
        /// until GenerateWaveData or SaveStream has run, so both getters depend on one of those
        /// first.
        /// </summary>
        private byte[] _waveData = null;

        private int FileSize
        {
            // GenerateCanonicalWaveData fills an array of exactly this length index by index, so
            // this sum has to equal the number of bytes it writes.
            get { return _riffChunk.size + _dataChunk.formatSize; }
         }

        #region enums
        /// <summary>
        /// Member values are codes starting at 1 that happen to equal the count; the property
        /// switches do the mapping, so add a case there for any new member.
        /// </summary>
        public enum ChannelsEnum
        {
            oneChannel = 1,
            twoChannels = 2,
            threeChannels = 3,
            fourChannels = 4
        }

        /// <summary>
        /// Member values are codes 1 to 12, not rates: sr44100 is 7, so casting to int never yields
        /// a rate; use SampleRateValue for the number.
        /// </summary>
        public enum SampleRateEnum
        {
            sr6000 = 1,
            sr8000 = 2,
            sr11025 = 3,
            sr16000 = 4,
            sr22050 = 5,
            sr32000 = 6,
            sr44100 = 7,
            sr48000 = 8,
            sr64000 = 9,
            sr88200 = 10,
            sr96000 = 11,
            sr192000 = 12
        }

        /// <summary>
        /// Codes 1 to 4 stand for 8, 16, 24 and 32 bits; the BitsPerSample property converts them
        /// to and from the stored bit count.
        /// </summary>
        public enum BitsPerSampleEnum
        {
            bd8 = 1,
            bd16 = 2,
            bd24 = 3,
            bd32 = 4
        }

        #endregion enums

        #region Properties
        public ChannelsEnum NumberOfChannels
        {
            get
            {
                switch (_formatChunk.numChannels)
                {
                    case 1 : return ChannelsEnum.oneChannel;
                    case 2: return ChannelsEnum.twoChannels;
                    case 3: return ChannelsEnum.threeChannels;
                    case 4: return ChannelsEnum.fourChannels;
                    // A count of 0 or above 4 read from a file reports as two channels here, while
                    // numChannels keeps the file's value and still drives the loop in
                    // ProcessDistortion.
                    default: return ChannelsEnum.twoChannels;
                }
            }
            
            // Set this before InitByLength or InitByDuration, since InitChannels reads it to
            // decide how many channel arrays to create; a value cast from an undefined number
            // matches no case and leaves the count unchanged.
            set
            {
                switch (value)
                {
                    case ChannelsEnum.oneChannel:
                        _formatChunk.numChannels = 1;
                        break;
                    case ChannelsEnum.twoChannels:
                        _formatChunk.numChannels = 2;
                        break;
                    case ChannelsEnum.threeChannels:
                        _formatChunk.numChannels = 3;
                        break;
                    case ChannelsEnum.fourChannels:
                        _formatChunk.numChannels = 4;
                        break;
                }
            }
        }


        /// <summary>
        /// Raw rate as stored, so it stays correct for rates the enum lacks; the millisecond fade
        /// overloads read the same field.
        /// </summary>
        public int SampleRateValue { get { return _formatChunk.sampleRate; } }

        public SampleRateEnum SampleRate
        {
            get
            {
                switch (_formatChunk.sampleRate)
                {
                    case (6000): return SampleRateEnum.sr6000;
                    case (8000): return SampleRateEnum.sr8000;
                    case (11025): return SampleRateEnum.sr11025;
                    case (16000): return SampleRateEnum.sr16000;
                    case (22050): return SampleRateEnum.sr22050;
                    case (32000): return SampleRateEnum.sr32000;
                    case (44100): return SampleRateEnum.sr44100;
                    case (48000): return SampleRateEnum.sr48000;
                    case (64000): return SampleRateEnum.sr64000;
                    case (88200): return SampleRateEnum.sr88200;
                    case (96000): return SampleRateEnum.sr96000;
                    case (192000): return SampleRateEnum.sr192000;
                    // An unlisted rate such as 12000 reports as sr48000 here, although the stored
                    // rate is still 12000.
                    default: return SampleRateEnum.sr48000;
                }
            }

            // Only the twelve listed codes change the rate; any other cast value leaves it
            // unchanged.
            set
            {
                switch (value)
                {
                    case SampleRateEnum.sr6000: _formatChunk.sampleRate = 6000; break;
                    case SampleRateEnum.sr8000: _formatChunk.sampleRate = 8000; break;
                    case SampleRateEnum.sr11025: _formatChunk.sampleRate = 11025; break;
                    case SampleRateEnum.sr16000: _formatChunk.sampleRate = 16000; break;
                    case SampleRateEnum.sr22050: _formatChunk.sampleRate = 22050; break;
                    case SampleRateEnum.sr32000: _formatChunk.sampleRate = 32000; break;
                    case SampleRateEnum.sr44100: _formatChunk.sampleRate = 44100; break;
                    case SampleRateEnum.sr48000: _formatChunk.sampleRate = 48000; break;
                    case SampleRateEnum.sr64000: _formatChunk.sampleRate = 64000; break;
                    case SampleRateEnum.sr88200: _formatChunk.sampleRate = 88200; break;
                    case SampleRateEnum.sr96000: _formatChunk.sampleRate = 96000; break;
                    case SampleRateEnum.sr192000: _formatChunk.sampleRate = 192000; break;
                }
            }
        }

        public BitsPerSampleEnum BitsPerSample
        {
            get
            {
                switch (_formatChunk.bitsPerSample)
                {
                    case 8: return BitsPerSampleEnum.bd8;
                    case 16: return BitsPerSampleEnum.bd16;
                    case 24: return BitsPerSampleEnum.bd24;
                    case 32: return BitsPerSampleEnum.bd32;
                    // Any other depth reads as 16 bits, and the sample conversions and peak values
                    // below all follow this mapped value.
                    default: return BitsPerSampleEnum.bd16;
                }
            }

            set
            {
                switch (value)
                {
                    case BitsPerSampleEnum.bd8: _formatChunk.bitsPerSample = 8; break;
                    case BitsPerSampleEnum.bd16: _formatChunk.bitsPerSample = 16; break;
                    case BitsPerSampleEnum.bd24: _formatChunk.bitsPerSample = 24; break;
                    case BitsPerSampleEnum.bd32: _formatChunk.bitsPerSample = 32; break;
                }
            }
        }
        #endregion properties

        #region generate

        /// <summary>
        /// The argument counts frames per channel: with a BlockAlign of 4, 1000 samples give a
        /// 4000-byte data chunk and a ChannelSize of 1000.
        /// </summary>
        public void InitByLength(int samples)
        {
            _dataChunk.size = _formatChunk.BlockAlign * samples;
            Init();
        }

        /// <summary>
        /// Data length is ByteRate times seconds; a ByteRate of 176400 and 2 seconds gives 352800
        /// bytes, which Init then splits into channels.
        /// </summary>
        public void InitByDuration(int seconds)
        {
            _dataChunk.size = _formatChunk.ByteRate * seconds;
            Init();
        }

        public void GenerateSilence(int seconds)
        {
            // No sample is written here; the silence depends entirely on the fresh channels that
            // Init creates.
            InitByDuration(seconds);
        }

        public void GenerateWaveData()
        {
            // MixChannels must come first because GenerateCanonicalWaveData copies the content it
            // rebuilds; channel edits made later are missing from the image until this runs again.
            MixChannels();
            GenerateCanonicalWaveData();
        }

        public byte[] GetBytesFromWaveData()
        {
            // Returns the internal array itself, not a copy, holding the state of the last
            // GenerateWaveData call.
            return _waveData;
        }

        public Stream GetStreamFromWaveData()
        {
            // The bytes are copied into a new stream owned by the caller; reading _waveData.Length
            // fails while the image is still null.
            Stream mStream = new MemoryStream();
            mStream.Write(_waveData, 0, _waveData.Length);
            // Rewinding lets the caller read from the RIFF header without seeking first.
            mStream.Seek(0, SeekOrigin.Begin);
            return mStream;
        }



        /// <summary>
        /// Applies p0·x + p1·x² + p2·x³ + p3·x⁴ + p4·x⁵ to every sample of every channel, with x
        /// the sample divided by the positive peak; p0 = 1 and the rest 0 leaves the audio
        /// unchanged.
        /// </summary>
        public void ProcessDistortion(double p0, double p1, double p2, double p3, double p4)
        {
            double value;
            for (int i = 0; i < ChannelSize; i++)
            {
                for (int c = 0; c < _formatChunk.numChannels; c++)
                {
                    // numChannels is used directly, so a count above 4 maps extra indices through
                    // GetChannel's default to channel 0 again.
                    Channel ch = GetChannel(c);
                    // For 16 bits a sample of 16384 becomes x ≈ 0.5; with p0 = 1 and p2 = -0.5 the
                    // result is 0.5 − 0.0625 = 0.4375, stored back as about 14336.
                    value =  Convert.ToDouble(ch.samples[i]) / Convert.ToDouble(MaxWaveFormValue); 
                    // Results outside the sample range are kept as they are here and only clamped
                    // when MixChannels converts them to bytes.
                    ch.samples[i] = Convert.ToInt32(Math.Round(((value * p0) + (value * value * p1) + (value * value * value * p2) + (value * value * value * value * p3) + (value * value * value * value * value * p4)) * MaxWaveFormValue));
                }
            }
        }



        /// <summary>
        /// Scales one channel by a decibel gain; samples pushed past the bit-depth range are
        /// clamped later in ConvertSampleToWaveFormValue.
        /// </summary>
        public void ProcessAmplify(double dB, int channel )
        {
            int i;
            double value;
            Channel ch = GetChannel(channel);
            // Linear factor 10^(dB/20): +6 dB gives about 1.995, −6 dB about 0.501, and 0 dB
            // exactly 1.
            value = Math.Pow(10,dB / 20);
            for (i = 0; i < ChannelSize; i++)
            {
                // A product beyond the int range makes Convert.ToInt32 throw OverflowException.
                ch.samples[i] = Convert.ToInt32(Math.Round(ch.samples[i] * value));
            }
        }

        /// <summary>
        /// Zeroes every frame of one channel; the channel's length and the header stay unchanged.
        /// </summary>
        public void ProcessMuteChannel(int channel)
        {
            int i;
            Channel ch = GetChannel(channel);
            for (i = 0; i < ChannelSize; i++)
            {
                ch.samples[i] = 0;
            }
        }

        public void ProcessFadeInOut(float milliseconds, int channel)
        {
            // Milliseconds become a sample count at the stored rate: 44100 Hz and 10 ms give 441
            // samples.
            ProcessFadeInOut(Convert.ToInt32(_formatChunk.sampleRate * milliseconds / 1000), channel);
        }

        /// <summary>
        /// Applies a linear fade-in at the start and a fade-out at the end of one channel over the
        /// same sample count; if twice that count exceeds ChannelSize, the middle samples are
        /// scaled by both ramps.
        /// </summary>
        public void ProcessFadeInOut(int samples, int channel)
        {
            int i;
             
            Channel ch = GetChannel(channel);
            // s is where the fade-out starts; samples must not exceed ChannelSize, or the indices
            // below leave the array.
            int s = ChannelSize - samples;

            for (i = 0; i < samples; i++)
            {
                // The int product is divided by a double, so the factor runs 0, 1/n, …, (n−1)/n;
                // with n = 4 that is 0, 0.25, 0.5, 0.75.
                ch.samples[i] = Convert.ToInt32(ch.samples[i] * i/ Convert.ToDouble(samples));
                // The end ramp goes n/n down to 1/n, so the last sample is reduced but never
                // reaches zero.
                ch.samples[i + s] = Convert.ToInt32(ch.samples[i+s] * (samples-i) / Convert.ToDouble(samples));
            }
        }

        public void ProcessFadeIn(float milliseconds, int channel)
        {
            // Same millisecond-to-sample conversion as the fade-in/out overload.
            ProcessFadeIn(Convert.ToInt32(_formatChunk.sampleRate * milliseconds / 1000), channel);
        }

        /// <summary>
        /// Ramps the first samples frames of one channel from 0 toward full level; samples must not
        /// exceed ChannelSize.
        /// </summary>
        public void ProcessFadeIn(int samples, int channel)
        {
            int i;
            Channel ch = GetChannel(channel);

            for (i = 0; i < samples; i++)
            {
                ch.samples[i] = Convert.ToInt32(ch.samples[i] * i / Convert.ToDouble(samples));
            }
        }

        public void ProcessFadeOut(float milliseconds, int channel)
        {
            // Same millisecond-to-sample conversion as the fade-in/out overload.
            ProcessFadeOut(Convert.ToInt32(_formatChunk.sampleRate * milliseconds / 1000), channel);
        }
        /// <summary>
        /// Ramps the last samples frames down; with samples = 4 the factors are 1, 0.75, 0.5 and
        /// 0.25, so the final sample keeps a quarter of its level.
        /// </summary>
        public void ProcessFadeOut(int samples, int channel)
        {
            int i;
            Channel ch = GetChannel(channel);
            int s = ChannelSize - samples;

            for (i = 0; i < samples; i++)
            {
                ch.samples[i + s] = Convert.ToInt32(ch.samples[i + s] * (samples - i) / Convert.ToDouble(samples));
            }
        }


        /**
         * Zusammenfügen und speichern.
         */
        public void SaveStream(string filename)
        {
            // Rebuilding first makes the file match the current channels and header;
            // FileMode.Create overwrites an existing file.
            GenerateWaveData();
            FileStream fileStream = File.Open(filename, FileMode.Create);
            BinaryWriter binWriter = new BinaryWriter(fileStream);
            try
            {
                binWriter.Write(_waveData);
            }
            finally
            {
                // Closing the writer also closes the file stream, even when the write throws.
                binWriter.Close();
            }
        }

        /// <summary>
        /// Reads a WAVE file into the header chunks and channels and returns true whenever it
        /// returns; a missing WAVE id or a chunk id that is never found ends in
        /// NotSupportedException instead.
        /// </summary>
        public Boolean LoadStream(string filename)
        {
            byte[] bRiffChunk;
            byte[] bFormatChunk;
            byte[] bExtFormatChunk;
            byte[] bDataChunk;
            Boolean result = false;

            FileStream fileStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader binReader = new BinaryReader(fileStream);

            try
            {
                // Each buffer holds one fixed-size header image, and the fields below are read at
                // fixed offsets inside it.
                bRiffChunk = new byte[_riffChunk.formatSize];
                bFormatChunk = new byte[_formatChunk.formatSize];
                bExtFormatChunk = new byte[_extFormatChunk.formatSize];
                bDataChunk = new byte[_dataChunk.formatSize];


                // Scanning from byte 0 skips any bytes before the RIFF id; the reader is left
                // positioned at the id.
                SeekTo(_riffChunk.id, binReader);
                
                //[Eyecatcher "RIFF"][Dateigrößen -8][Formatbezeichner "WAVE"]
                binReader.Read(bRiffChunk, 0, _riffChunk.formatSize);
                // Offset 8 of the RIFF header holds the form type, compared against the expected
                // WAVE id.
                string waveId = GetStringFromStream(ref bRiffChunk, 8, _riffChunk.waveId.Length);
                if (waveId.Equals(_riffChunk.waveId))
                {
                    // This value is replaced further down once the data length is known.
                    _riffChunk.size = GetIntFromStream(ref bRiffChunk, 4, 4);

                    // The fmt id is found by scanning from the file start, not by following chunk
                    // sizes, so the first matching byte sequence anywhere wins.
                    SeekTo(_formatChunk.id, binReader);
                    // Format Subchunk ("fmt" + 4 (Größe) + 16(Größe)) 
                    binReader.Read(bFormatChunk, 0, _formatChunk.formatSize);
                    _formatChunk.size = GetIntFromStream(ref bFormatChunk, 4, 4);
                    // Byte rate at offset 16 and block align at offset 20 are skipped; on save
                    // they come from the format chunk's own properties.
                    _formatChunk.waveFormat = GetIntFromStream(ref bFormatChunk, 8, 2);
                    _formatChunk.numChannels = GetIntFromStream(ref bFormatChunk, 10, 2);
                    _formatChunk.sampleRate = GetIntFromStream(ref bFormatChunk, 12, 4);
                    _formatChunk.bitsPerSample = GetIntFromStream(ref bFormatChunk, 22, 2);

                    //[ExtFormat Subchunk ("fmt" + 4 (Größe) + Größe)]
                    if (_formatChunk.size > 16)
                    {
                        // The extension is read right after the fmt buffer, where the previous
                        // Read left the position: its size at 0, valid bits at 2, channel mask at
                        // 4 and 16 sub-format bytes at 8.
                        binReader.Read(bExtFormatChunk, 0, _extFormatChunk.formatSize);

                        _extFormatChunk.size = GetIntFromStream(ref bExtFormatChunk, 0, 2);
                        _extFormatChunk.validBitsPerSample = GetIntFromStream(ref bExtFormatChunk, 2, 2);
                        _extFormatChunk.channelMask = GetIntFromStream(ref bExtFormatChunk, 4, 4);
                        _extFormatChunk.subFormat = GetBytesFromStream(ref bExtFormatChunk, 8, 16);
                    }
                    else
                    {
                        _extFormatChunk.size = 0;
                    }
                    // Without an extension only the 16 PCM bytes of the fmt chunk are written back.
                    if (_extFormatChunk.size == 0) _formatChunk.size = 16;

                    // Scanning again from the file start; the returned offset locates the sample
                    // bytes.
                    int dataIndex = SeekTo(_dataChunk.id, binReader);

                    binReader.Read(bDataChunk, 0, _dataChunk.formatSize);
                    _dataChunk.size = GetIntFromStream(ref bDataChunk, 4, 4);
                    // Only the fmt and data chunks are written back, so other chunks leave the RIFF size.
                    _riffChunk.size = _dataChunk.size + _formatChunk.formatSize + _riffChunk.formatSize + ((_extFormatChunk.size > 0) ? _extFormatChunk.formatSize : 0);
                    // The content array takes the length declared in the data header.
                    _dataChunk.content = new byte[_dataChunk.size];
                    // Moves to the first byte after the data header, computed from the offset
                    // SeekTo returned.
                    binReader.BaseStream.Seek(dataIndex + _dataChunk.formatSize, SeekOrigin.Begin);
                    binReader.Read(_dataChunk.content, 0, _dataChunk.size);

                    // Runs last because splitting needs the content, the data size and the format
                    // fields set above.
                    ExtractIntoChannels();
                    result = true;
                }
                else
                { 
                    // Raised when the bytes at offset 8 differ from the WAVE id.
                    throw new NotSupportedException("Keine Formatinformationen gefunden."); 
                }

            }
            catch (EndOfStreamException)
            {
                // SeekTo raises EndOfStreamException when an id never appears; this turns it into
                // the same exception type as a wrong form type.
                throw new NotSupportedException("unbekanntes Datenformat.");
            }
            finally
            {
                // Closing the reader also closes the file, on success and on every exception path.
                binReader.Close();
            }

            return result;

        }
        #endregion generate

        #region internal logic

        /// <summary>
        /// Header state shared by all members; LoadStream and Init overwrite the sizes, and
        /// GenerateCanonicalWaveData writes them out.
        /// </summary>
        RiffChunk  _riffChunk = new RiffChunk();
        FormatChunk _formatChunk = new FormatChunk();
        ExtFormatChunk _extFormatChunk = new ExtFormatChunk();
        DataChunk _dataChunk = new DataChunk();
        /// <summary>
        /// Per-channel sample arrays; only as many as the channel count needs are created by
        /// InitChannels, but ExtractIntoChannels creates all four.
        /// </summary>
        Channel _ch0 = null;
        Channel _ch1 = null;
        Channel _ch2 = null;
        Channel _ch3 = null;

        /// <summary>
        /// Indices 0–3 pick a channel and any other index falls back to channel 0, so GetChannel(7)
        /// returns the first channel; after InitChannels alone, unused channels can still be null.
        /// </summary>
        public Channel GetChannel(int channelNumber )
        {
            switch (channelNumber)
            {
                case 0: return _ch0;
                case 1: return _ch1;
                case 2: return _ch2;
                case 3: return _ch3;
                default : return _ch0;
            }
        }

        /// <summary>
        /// Frames per channel: data bytes divided by BlockAlign, so 4002 bytes at a BlockAlign of 4
        /// give 1000 and the trailing 2 bytes are ignored.
        /// </summary>
        public int ChannelSize { get { return _dataChunk.size / _formatChunk.BlockAlign; } }
        /// <summary>
        /// Positive peak 2^(n−1) − 1 for the mapped depth, such as 32767 for 16 bits;
        /// ProcessDistortion uses it to normalise samples.
        /// </summary>
        public int MaxWaveFormValue
        {
            get
            {
                if (BitsPerSample == BitsPerSampleEnum.bd24) return 8388607;
                if (BitsPerSample == BitsPerSampleEnum.bd16) return 32767;
                if (BitsPerSample == BitsPerSampleEnum.bd8) return 127;
                return 0;
            }
        }

        /// <summary>
        /// Negative peak −2^(n−1) for the mapped depth, such as −32768 for 16 bits.
        /// </summary>
        public int MinWaveFormValue
        {
            get
            {
                if (BitsPerSample == BitsPerSampleEnum.bd24) return -8388608;
                if (BitsPerSample == BitsPerSampleEnum.bd16) return -32768;
                if (BitsPerSample == BitsPerSampleEnum.bd8) return -128;
                return 0;
            }
        }

        /**
         * Wenn 24-Bit: Header-Informationen anpassen,
         * wenn nicht, dann ExtFormatChunk.size = 0
         */
        private void Init()
        {
            // Base RIFF size from the data length and the two header lengths; the 24-bit branch
            // adds the extension length.
            _riffChunk.size = _dataChunk.size + _formatChunk.formatSize + _riffChunk.formatSize;
            
            if (BitsPerSample == BitsPerSampleEnum.bd24)
            {
                // At 24 bits the fmt chunk switches to the extensible tag and grows by the
                // extension, keeping fmt size, RIFF size and the written bytes in agreement.
                _formatChunk.waveFormat = WaveFormatExtensible;
                _formatChunk.size = 16 + _extFormatChunk.formatSize;
                _riffChunk.size = _riffChunk.size + _extFormatChunk.formatSize;
                // Extension size 22 and this fixed 16-byte sub-format are written by
                // GenerateCanonicalWaveData; validBitsPerSample and channelMask keep their current
                // values.
                _extFormatChunk.size = 22;
                _extFormatChunk.subFormat = new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x00,0x10, 0x00, 0x80, 0x00, 0x00, 0xAA, 0x00, 0x38, 0x9B, 0x71 };
            }
            else
            {
                // Size 0 makes GenerateCanonicalWaveData omit the extension bytes.
                _extFormatChunk.size = 0;
            }          
            // Runs last because ChannelSize depends on the data length the caller has just set.
            InitChannels();
        }

        /// <summary>
        /// Creates exactly as many channel arrays as the count needs, each ChannelSize long; unused
        /// channel fields keep their previous objects or null.
        /// </summary>
        private void InitChannels()
        {
            if (NumberOfChannels == ChannelsEnum.oneChannel )
            {
                _ch0 = new Channel(ChannelSize);
            }

            if (NumberOfChannels == ChannelsEnum.twoChannels)
            {
                _ch0 = new Channel(ChannelSize);
                _ch1 = new Channel(ChannelSize);
            }

            if (NumberOfChannels == ChannelsEnum.threeChannels)
            {
                _ch0 = new Channel(ChannelSize);
                _ch1 = new Channel(ChannelSize);
                _ch2 = new Channel(ChannelSize);
            }

            if (NumberOfChannels == ChannelsEnum.fourChannels)
            {
                _ch0 = new Channel(ChannelSize);
                _ch1 = new Channel(ChannelSize);
                _ch2 = new Channel(ChannelSize);
                _ch3 = new Channel(ChannelSize);
            }
        }

        /// <summary>
        /// Finds an id by reading id-length bytes at every offset from 0 upward until they match,
        /// then returns that offset with the stream positioned there.
        /// </summary>
        private int  SeekTo(string eyeCatcher, BinaryReader binReader)
        {
            int l = eyeCatcher.Length;
            byte[] bValue = new byte[l];
            int index = -1;
            string s =string.Empty;

            while (! s.Equals(eyeCatcher) )
            {
                index++;
                binReader.BaseStream.Seek(index, SeekOrigin.Begin);
                // Fewer bytes than the id length means the id never appeared, signalled as
                // EndOfStreamException.
                if (binReader.Read(bValue, 0, l) < l) throw new EndOfStreamException();
                s = GetStringFromStream(ref bValue, 0, l);
            }

            // The loop's last Read moved past the id, so the position is reset to its start for
            // the caller's header Read.
            binReader.BaseStream.Seek(index, SeekOrigin.Begin);
            return index;
        }

        /**
        * Zusammenfügen Wellenformat.
        */
        private void GenerateCanonicalWaveData()
        {
            // Writes the fields in canonical WAVE order into an array of FileSize bytes, advancing
            // index after each field.
            _waveData = new byte[FileSize];
            int index = 0;

            //[Eyecatcher "RIFF"][Dateigrößen -8][Formatbezeichner "WAVE"]
            SetBytesToStream(ref _waveData, ref index, 4, _riffChunk.id);
            SetBytesToStream(ref _waveData, ref index, 4, _riffChunk.size);
            SetBytesToStream(ref _waveData, ref index, 4, _riffChunk.waveId);
            
            //[Format Subchunk ("fmt" + 4 (Größe) + 16(Größe))]
            SetBytesToStream(ref _waveData, ref index, 4, _formatChunk.id);
            SetBytesToStream(ref _waveData, ref index, 4, _formatChunk.size);
            SetBytesToStream(ref _waveData, ref index, 2, _formatChunk.waveFormat);
            SetBytesToStream(ref _waveData, ref index, 2, _formatChunk.numChannels);
            SetBytesToStream(ref _waveData, ref index, 4, _formatChunk.sampleRate );
            // ByteRate and BlockAlign come from the format chunk's properties, not from values
            // read in a file.
            SetBytesToStream(ref _waveData, ref index, 4, _formatChunk.ByteRate);
            SetBytesToStream(ref _waveData, ref index, 2, _formatChunk.BlockAlign);
            SetBytesToStream(ref _waveData, ref index, 2, _formatChunk.bitsPerSample);
            
            //[ExtFormat Subchunk ("fmt" + 4 (Größe) + Größe)]
            if (_extFormatChunk.size > 0)
            {
                // Written only for a nonzero extension size, matching the fmt size that Init or
                // LoadStream set.
                SetBytesToStream(ref _waveData, ref index, 2, _extFormatChunk.size);
                SetBytesToStream(ref _waveData, ref index, 2, _extFormatChunk.validBitsPerSample);
                SetBytesToStream(ref _waveData, ref index, 4, _extFormatChunk.channelMask);
                SetBytesToStream(ref _waveData, ref index, 16, _extFormatChunk.subFormat);
            }
            
            //[Data Subchunk ("data" + 4 (Größe) + Daten)
            SetBytesToStream(ref _waveData, ref index, 4, _dataChunk.id);
            SetBytesToStream(ref _waveData, ref index, 4, _dataChunk.size);
            // Copies the interleaved samples that MixChannels prepared.
            SetBytesToStream(ref _waveData, ref index, _dataChunk.size, _dataChunk.content);
        }

        /// <summary>
        /// Copies count bytes into the target at index and advances index by count, so consecutive
        /// calls lay fields end to end.
        /// </summary>
        private void SetBytesToStream(ref byte [] stream, ref int index, int count, byte [] value)
        {
            for (int i = 0; i < count; i++)
            {
                stream[index + i] = value[i];
            }
            index = index + count;
        }

        /// <summary>
        /// Writes one byte per character with no terminator, so "RIFF" takes 4 bytes;
        /// Convert.ToByte throws for characters above 255.
        /// </summary>
        private void SetBytesToStream(ref byte[] stream, ref int index, int count, string value)
        {
            for (int i = 0; i < count; i++)
            {
                stream[index + i] = Convert.ToByte(value[i]);
            }
            index = index + count;
        }

        /// <summary>
        /// Little-endian: byte i gets bits 8i to 8i+7, so 0x1234 with count 2 writes 0x34 then
        /// 0x12; the loop direction does not matter.
        /// </summary>
        private void SetBytesToStream(ref byte[] stream, ref int index, int count, int value)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                stream[index + i] = Convert.ToByte((value >> i*8) & 0xFF);
            }
            index = index + count;
        }

       

        /// <summary>
        /// Returns a new array holding count bytes copied from index.
        /// </summary>
        private byte[] GetBytesFromStream(ref byte[] stream, int index, int count)
        {
            byte[] buffer = new byte[count];
            for (int i = 0; i < count; i++)
            {
                buffer[i] = stream[index + i];
            }
            return buffer;
        }

        /// <summary>
        /// Maps each byte to the character with the same code, so ids compare as plain strings.
        /// </summary>
        private string GetStringFromStream(ref byte[] stream, int index, int count)
        {
            string buffer = string.Empty;
            for (int i = 0; i < count; i++)
            {
                buffer = buffer + Convert.ToChar(stream[index + i]);
            }
            return buffer;
        }

        /// <summary>
        /// Reads count bytes as a little-endian number: 0x44, 0xAC, 0x00, 0x00 gives 68 + 172·256 =
        /// 44100.
        /// </summary>
        private int GetIntFromStream(ref byte[] stream, int index, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = value + stream[index + i] * Convert.ToInt32(Math.Pow(256, i));
            }
            return value;
        }

        private void MixChannels()
        {
            // A new array of the declared data length, refilled from the channels on every call.
            _dataChunk.content = new byte[_dataChunk.size];

            int index = 0;
            int bytesPerSample = _formatChunk.BytesPerSample;
            
            // Frames are interleaved channel by channel: for 16-bit stereo each frame is 2 bytes
            // of channel 0 followed by 2 bytes of channel 1.
            if (NumberOfChannels == ChannelsEnum.oneChannel)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch0.samples[i]));
                }
            }

            if (NumberOfChannels == ChannelsEnum.twoChannels)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch0.samples[i]));
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch1.samples[i]));
                }
            }

            if (NumberOfChannels == ChannelsEnum.threeChannels)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch0.samples[i]));
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch1.samples[i]));
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch2.samples[i]));
                }
            }

            if (NumberOfChannels == ChannelsEnum.fourChannels)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch0.samples[i]));
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch1.samples[i]));
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch2.samples[i]));
                    SetBytesToStream(ref _dataChunk.content, ref index, bytesPerSample, ConvertSampleToWaveFormValue(_ch3.samples[i]));
                }
            }
        }

        /// <summary>
        /// Inverse of MixChannels: reads each frame's samples in channel order from the data bytes
        /// and converts them to signed values.
        /// </summary>
        private void ExtractIntoChannels()
        {
            // All four channels are created whatever the count, so GetChannel never returns null
            // after a load.
            _ch0 = new Channel(ChannelSize);
            _ch1 = new Channel(ChannelSize);
            _ch2 = new Channel(ChannelSize);
            _ch3 = new Channel(ChannelSize);

            int index = 0;
            int bytesPerSample = _formatChunk.BytesPerSample;

            if (NumberOfChannels == ChannelsEnum.oneChannel)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    _ch0.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                }
            }

            if (NumberOfChannels == ChannelsEnum.twoChannels)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    _ch0.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                    _ch1.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                }
            }

            if (NumberOfChannels == ChannelsEnum.threeChannels)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    _ch0.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                    _ch1.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                    _ch2.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                }
            }

            if (NumberOfChannels == ChannelsEnum.fourChannels)
            {
                for (int i = 0; i < ChannelSize; i++)
                {
                    _ch0.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                    _ch1.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                    _ch2.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                    _ch3.samples[i] = ConvertWaveFormValueToSample(GetIntFromStream(ref _dataChunk.content, index, bytesPerSample));
                    index = index + bytesPerSample;
                }
            }
        }

        //Converts the wave formular value to a sample value.
        private int ConvertWaveFormValueToSample(int waveFormValue)
        {
            int value=0;

            switch (BitsPerSample)
            {
                case BitsPerSampleEnum.bd8:
                    // 8-bit data is stored unsigned with an offset of 128: byte 0 becomes −128 and
                    // 128 becomes 0.
                    value = waveFormValue - 128;
                    break;
                case BitsPerSampleEnum.bd16:
                    // Two's complement: values above 32767 have 65536 subtracted, so 0xFFFF
                    // (65535) becomes −1.
                    value = (waveFormValue > MaxWaveFormValue) ? waveFormValue - (32767 * 2 + 2) : waveFormValue;
                    break;
                case BitsPerSampleEnum.bd24:
                    // Same for 24 bits with 16777216: 0xFFFFFF becomes −1.
                    value = (waveFormValue > MaxWaveFormValue) ? waveFormValue - (8388607 * 2 + 2) : waveFormValue;
                    break;
                case BitsPerSampleEnum.bd32:
                    value = 0;
                    break;
            }
            return value;
        }

        //Converts the waveform sample value to a sample waveform value
        private int ConvertSampleToWaveFormValue(int sample)
        {
            // Inverse of ConvertWaveFormValueToSample; it first clamps to the depth's range, so
            // gains and distortion never wrap around.
            int value = 0;

            switch (BitsPerSample)
            {
                case BitsPerSampleEnum.bd8:
                    // 8-bit values are clamped to −128..127 and then shifted into 0..255 unsigned.
                    if (sample < -128)  sample = -128;
                    if (sample > 127)  sample = 127;
                    value = sample + 128;
                    break;
                case BitsPerSampleEnum.bd16:
                    if (sample < -32768)  sample = -32768;
                    if (sample > 32767)  sample = 32767;
                    // A negative sample gains 65536, so −1 becomes 65535 and is written as 0xFF
                    // 0xFF.
                    value = (sample < 0) ? sample + (32767 * 2 + 2) : sample;
                    break;
                case BitsPerSampleEnum.bd24:
                    if (sample < -8388608) sample = -8388608 ;
                    if (sample > 8388607) sample = 8388607;
                    // A negative sample gains 16777216, so −1 becomes 0xFFFFFF in three bytes.
                    value = (sample < 0) ? sample + (8388607 * 2 + 2) : sample;
                    break;
                case BitsPerSampleEnum.bd32:
                    value = 0;
                    break;
            }
            return value;
        }

#endregion logic

    }
}
