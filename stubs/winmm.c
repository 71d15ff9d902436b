/*
 * Stand-in for Windows' winmm, for machines that have neither winmm nor a sound device. It is not
 * a player: it exports the two functions that WavPlayerWin32 imports and does the device's part as
 * far as such a machine allows. What it is given to play is written to the file named by the
 * environment variable WINMM_STANDIN_WAV (default winmm-standin.wav in the current folder), and
 * each call prints one line on standard error. src/WaveStreaming.csproj builds it off Windows into
 * libwinmm.so, and WaveStreaming.dll.config maps winmm.dll to it under Mono.
 */
#include <stdio.h>
#include <stdlib.h>

#define SND_ASYNC 0x0001
#define SND_MEMORY 0x0004
#define SND_LOOP 0x0008

static const char *output_name(void)
{
    const char *name = getenv("WINMM_STANDIN_WAV");
    return (name != NULL && name[0] != '\0') ? name : "winmm-standin.wav";
}

static void report(const char *call, long bytes, int flags)
{
    fprintf(stderr, "winmm stand-in: %s, %ld bytes, %s%s%s\n", call, bytes,
            (flags & SND_ASYNC) ? "async" : "sync",
            (flags & SND_MEMORY) ? ", memory" : "",
            (flags & SND_LOOP) ? ", loop" : "");
}

/* PlaySound with a file name (SND_FILENAME) copies that file; with no name it stops. */
int PlaySound(const char *sound, void *module, int flags)
{
    char buffer[65536];
    size_t count;
    long bytes = 0;
    FILE *in;
    FILE *out;

    (void)module;
    if (sound == NULL)
    {
        report("PlaySound stop", 0, flags);
        return 1;
    }
    in = fopen(sound, "rb");
    if (in == NULL)
    {
        report("PlaySound file not found", 0, flags);
        return 0;
    }
    out = fopen(output_name(), "wb");
    if (out == NULL)
    {
        fclose(in);
        return 0;
    }
    while ((count = fread(buffer, 1, sizeof buffer, in)) > 0)
    {
        fwrite(buffer, 1, count, out);
        bytes += (long)count;
    }
    fclose(in);
    fclose(out);
    report("PlaySound file", bytes, flags);
    return 1;
}

/* sndPlaySound with SND_MEMORY copies the WAV image: 8 bytes plus the RIFF size at offset 4. */
int sndPlaySound(const unsigned char *sound, int flags)
{
    long bytes;
    FILE *out;

    if (sound == NULL)
    {
        report("sndPlaySound stop", 0, flags);
        return 1;
    }
    bytes = 8 + ((long)sound[4] | (long)sound[5] << 8 | (long)sound[6] << 16 | (long)sound[7] << 24);
    out = fopen(output_name(), "wb");
    if (out == NULL)
    {
        return 0;
    }
    fwrite(sound, 1, (size_t)bytes, out);
    fclose(out);
    report("sndPlaySound", bytes, flags);
    return 1;
}
