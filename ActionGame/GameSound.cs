/*
 * Every sound is loaded by the name "Sound/<track>" and played as a new SoundEffectInstance, kept
 * in a table with its category so that later volume changes reach sounds already playing. Music
 * tracks loop, and each new one stops the previous one. Finished instances leave the table and are
 * disposed only by SoundManager.Update, so that must be called regularly. Volumes are kept per
 * category in an array indexed by SoundCategory.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using LaSys;

namespace ActionGame
{
    /// <summary>
    /// Plays the SoundTrack sounds, loaded by name through the content loader, as SoundEffect
    /// instances. One music track plays at a time, looped.
    /// </summary>
    public static class GameSound
    {
        public static class SoundManager
        {
            /// <summary>
            /// Indexed by (int)SoundCategory, one slot per category, all starting at full volume.
            /// </summary>
            static readonly float[] s_volume = { 1.0f, 1.0f, 1.0f };
            /// <summary>
            /// Each instance still held, with its category, until StopSound, StopAll or Update
            /// drops it.
            /// </summary>
            static readonly Dictionary<SoundEffectInstance, SoundCategory> s_playing = new Dictionary<SoundEffectInstance, SoundCategory>();
            /// <summary>
            /// The current music, kept so the next music track can stop it.
            /// </summary>
            static SoundEffectInstance s_music;

            /// <summary>
            /// Volume of all sound effects: the Default and Effect categories.
            /// </summary>
            public static float SoundVolume
            {
                // Reads only the Default slot, though setting it writes both Default and Effect.
                get { return s_volume[(int)SoundCategory.Default]; }
                set
                {
                    set_volume(SoundCategory.Default, value);
                    set_volume(SoundCategory.Effect, value);
                }
            }

            public static float EffectVolume
            {
                get { return s_volume[(int)SoundCategory.Effect]; }
                set { set_volume(SoundCategory.Effect, value); }
            }

            public static float BGMVolume
            {
                get { return s_volume[(int)SoundCategory.Music]; }
                set { set_volume(SoundCategory.Music, value); }
            }

            static void set_volume(SoundCategory category, float volume)
            {
                // The stored value is not clamped; only the instances are. Setting 1.5 stores 1.5
                // and plays at 1.0.
                s_volume[(int)category] = volume;
                foreach (var playing in s_playing)
                {
                    if (playing.Value == category)
                    {
                        playing.Key.Volume = MathHelper.Clamp(volume, 0.0f, 1.0f);
                    }
                }
            }

            static SoundCategory category_of(SoundTrack track)
            {
                // The four BGM tracks are Music, the four listed others are Default, and every
                // other track falls through to Effect.
                switch (track)
                {
                    case SoundTrack.BGM_Title:
                    case SoundTrack.BGM_Stage:
                    case SoundTrack.BGM_Jingle:
                    case SoundTrack.BGM_gallery:
                        return SoundCategory.Music;
                    case SoundTrack.GetAvatar:
                    case SoundTrack.Dead01:
                    case SoundTrack.Cursor:
                    case SoundTrack.Decide:
                        return SoundCategory.Default;
                }
                return SoundCategory.Effect;
            }

            /// <summary>
            /// A music track first stops the one playing. Without a sound device nothing plays
            /// and null comes back.
            /// </summary>
            internal static SoundEffectInstance play(SoundTrack track)
            {
                SoundCategory category = category_of(track);
                SoundEffectInstance instance;
                try
                {
                    // The enum name forms the asset path, so SoundTrack.Cursor loads
                    // "Sound/Cursor".
                    instance = LaGraphic.ContentManager.Load<SoundEffect>("Sound/" + track).CreateInstance();
                }
                catch (NoAudioHardwareException)
                {
                    // Without audio hardware the caller gets null; PlayCue ignores it.
                    return null;
                }
                if (category == SoundCategory.Music)
                {
                    // StopSound does nothing on null, so the first music track needs no special
                    // case.
                    StopSound(s_music);
                    s_music = instance;
                    instance.IsLooped = true;
                }
                instance.Volume = MathHelper.Clamp(s_volume[(int)category], 0.0f, 1.0f);
                // The indexer is used so the same instance is never added twice.
                s_playing[instance] = category;
                instance.Play();
                return instance;
            }

            public static void StopSound(SoundEffectInstance instance)
            {
                if (instance != null)
                {
                    instance.Stop();
                    s_playing.Remove(instance);
                }
            }

            public static void StopAll()
            {
                foreach (SoundEffectInstance instance in s_playing.Keys)
                {
                    instance.Stop();
                }
                // Cleared after the loop, since a dictionary cannot change while its keys are
                // being enumerated.
                s_playing.Clear();
                s_music = null;
            }

            /// <summary>
            /// Lets go of the sounds that have finished, which frees their voices.
            /// </summary>
            public static void Update()
            {
                // The stopped instances are copied to a list first because removing entries while
                // enumerating the dictionary would throw.
                foreach (SoundEffectInstance instance in s_playing.Keys.Where(i => i.State == SoundState.Stopped).ToList())
                {
                    s_playing.Remove(instance);
                    instance.Dispose();
                }
            }

            /// <summary>
            /// Takes the listener (the camera). No sound is given a place (PlayCue takes none), so
            /// the listener changes nothing that plays.
            /// </summary>
            public static void ApplyEmitter(Vector3 position, Vector3 forward, Vector3 up, Vector3 velocity)
            {
            }
        }

        public static SoundEffectInstance Play(SoundTrack track)
        {
            return SoundManager.play(track);
        }

        /// <summary>
        /// The instance is not returned, so the caller cannot stop it; it stays in the table until
        /// it finishes and Update disposes it, or until StopAll.
        /// </summary>
        public static void PlayCue(SoundTrack track)
        {
            SoundManager.play(track);
        }

        public static void StopAll()
        {
            SoundManager.StopAll();
        }
    }
}
