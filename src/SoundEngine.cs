using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Pong
{
    /// <summary>
    /// Plays the audio and sound, it is a static class, no new objects will be created, cannot inherit From it.
    /// </summary>
    public static class SoundEngine
    {
        public static bool soundEnabled = true;
        public static bool loop = false;

        private static AudioEngine audioEngine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;
        public static Cue shuffleCue;
        /// <summary>
        /// Whether the sound is enabled.
        /// </summary>
        private static bool SoundEnabled
        {
            get { return soundEnabled; }
            set { soundEnabled = value; }
        }
        /// <summary>
        /// Load Content for the audio
        /// </summary>
        /// <param name="Content"></param>
        public static void LoadContent(ContentManager Content)
        {
            // LoadContent must run before any other call here, since every method uses these
            // objects and the content manager is not used.
            audioEngine = new AudioEngine("Content/Audio/AudioProject.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Audio/Wavs.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Audio/MusicSoundBank.xsb");
        }
        /// <summary>
        /// Process the music and sound factor of the game.
        /// </summary>
        public static void update()
        {
            // Turning sound off only stops the engine update; cues already started are not stopped
            // here.
            if (soundEnabled)
            {
                audioEngine.Update();
            }
            // Restarts the shuffle music whenever it ends while looping is on; a cue cannot be
            // replayed, so a fresh one is fetched. Any earlier play call must have set shuffleCue
            // or this throws.
            if (loop == true && shuffleCue.IsStopped)
            {
                shuffleCue = soundBank.GetCue("ShuffleMusicCue");
                shuffleCue.Play();

            }
            
        }


        /// <summary>
        /// Play the sound effect
        /// </summary>
        /// <param name="cueName"></param>
        public static void PlaySound(String cueName)
        {
            // A new cue is fetched for every effect so overlapping plays of the same sound do not
            // cut each other off.
            Cue cue = soundBank.GetCue(cueName);
            cue.Play();
        }
        /// <summary>
        /// Play the song.
        /// </summary>
        /// <param name="title"></param>
        public static void PlaySong(String title)
        {
            shuffleCue = soundBank.GetCue(title);
            shuffleCue.Play();
        }
        /// <summary>
        /// Play the shuffle music cue and keep it looping.
        /// </summary>
        public static void PlayShuffleSongs()
        {
           
            // A shuffle cue that is already playing is kept; otherwise a fresh one is fetched,
            // played and looped.
            if (shuffleCue.Name != "ShuffleMusicCue" || shuffleCue.IsPlaying == false)
            {
                shuffleCue = soundBank.GetCue("ShuffleMusicCue");
                shuffleCue.Play();
                loop = true;
            }
        }

       
        /// <summary>
        /// Stop the song
        /// </summary>
        public static void StopSongs()
        {
            // Looping is cleared after stopping, so update does not immediately restart the music
            // it just stopped.
            shuffleCue.Stop(AudioStopOptions.AsAuthored);
            loop = false;
        }
        /// <summary>
        /// stop the shuffle song.
        /// </summary>
        public static void StopShuffleSongs()
        {
            loop = false;
            shuffleCue.Stop(AudioStopOptions.Immediate);
            
        }


    }
}
