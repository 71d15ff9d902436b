using System;
using System.Windows.Forms;
using Dorvilin;
using System.Runtime.InteropServices;

namespace WaveStreaming
{
    #region Player with winmm.dll

    /// <summary>
    /// Plays WAV files or in-memory WAV images through winmm.
    /// </summary>
    public class WavPlayerWin32
    {
        // Buffer of the asynchronous sound; it stays pinned until StopStream or the next sound.
        GCHandle _pinnedWaveData;

        [DllImport("winmm.dll", SetLastError = true)]
        static extern bool PlaySound(
            string pszSound, IntPtr hMod, SoundFlags sf);


        [DllImport("winmm.dll")]
        extern static Int32 sndPlaySound(IntPtr Ptr, Int32 fuSound);
        
        /// <summary>
        /// Values follow the winmm flag definitions and are combined bitwise.
        /// </summary>
        [Flags]
		public enum SoundFlags
		{
			SND_SYNC        = 0x0000,   // play synchronously (default)
			SND_ASYNC       = 0x0001,   // play asynchronously
			SND_NODEFAULT   = 0x0002,   // silence (!default) if sound not found
			SND_MEMORY      = 0x0004,   // pszSound points to a memory file
			SND_LOOP        = 0x0008,   // loop the sound until next sndPlaySound
			SND_NOSTOP      = 0x0010,   // don't stop any currently playing sound
			SND_NOWAIT      = 0x00002000, // don't wait if the driver is busy
			SND_ALIAS       = 0x00010000, // name is a registry alias
			SND_ALIAS_ID    = 0x00110000, // alias is a predefined id
			SND_FILENAME    = 0x00020000, // name is file name
			SND_RESOURCE    = 0x00040004  // name is resource name or atom
		}

        public void Play(string filename)
        {
            try
            {
               // Without SND_ASYNC this call blocks until playback ends.
               PlaySound(filename,IntPtr.Zero,SoundFlags.SND_FILENAME);
            }
            catch
            {
                Int32 e=Marshal.GetLastWin32Error();
                throw;
            }
        }

        public void PlayStream(byte[] waveData)
        {
            // The pinned handle keeps the buffer in place; playback is synchronous, so the handle
            // is freed only after the sound has ended.
            GCHandle pinnedWaveData = GCHandle.Alloc(waveData, GCHandleType.Pinned);
            IntPtr pwsound = Marshal.UnsafeAddrOfPinnedArrayElement(waveData, 0);
            // The byte array must hold a complete WAV file including headers, because SND_MEMORY
            // treats the pointer as a memory file.
            sndPlaySound(pwsound, (Int32)SoundFlags.SND_SYNC | (Int32)SoundFlags.SND_MEMORY);
            
            pinnedWaveData.Free();
        }

        public void PlayStreamAsync(byte[] waveData)
        {
            GCHandle pinnedWaveData = GCHandle.Alloc(waveData, GCHandleType.Pinned);
            IntPtr pwsound = Marshal.UnsafeAddrOfPinnedArrayElement(waveData, 0);
            sndPlaySound(pwsound, (Int32)SoundFlags.SND_ASYNC | (Int32)SoundFlags.SND_MEMORY);
           
            KeepPinned(pinnedWaveData);
        }

        public void LoopStream(byte[] waveData)
        {
            GCHandle pinnedWaveData = GCHandle.Alloc(waveData, GCHandleType.Pinned);
            IntPtr pwsound = Marshal.UnsafeAddrOfPinnedArrayElement(waveData, 0);
            // SND_LOOP repeats until StopStream or another sound call replaces it.
            sndPlaySound(pwsound, (Int32)SoundFlags.SND_ASYNC | (Int32)SoundFlags.SND_MEMORY | (Int32)SoundFlags.SND_LOOP);
           
            KeepPinned(pinnedWaveData);
        }


        public void StopStream()
        {
            // A null sound name stops the sound currently playing.
            PlaySound(null, IntPtr.Zero, SoundFlags.SND_SYNC); // STOP
            KeepPinned(new GCHandle());
        }

        /// <summary>
        /// The new sound has replaced the previous one, whose buffer may move again.
        /// </summary>
        void KeepPinned(GCHandle pinnedWaveData)
        {
            if (_pinnedWaveData.IsAllocated) _pinnedWaveData.Free();
            _pinnedWaveData = pinnedWaveData;
        }
    }

    #endregion Player with winmm.dll
}
