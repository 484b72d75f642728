using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace PuzzleBlockEnrage
{
    /// <summary>
    /// Plays the music (song 0 on the menus, 1 to 10 for the levels) and the sound effects. Music
    /// plays only while Statistics.isMusicOn and effects only while Statistics.isSoundEffectsOn.
    /// The level music asked for with playBG starts at the component's next Update, so it waits
    /// while the component is disabled (paused). A stop asked for with stopImmediately is carried
    /// out there too, unless the song that is playing is asked for again in the meantime.
    /// </summary>
    class AudioHandler : GameComponent
    {
        static readonly string[] soundEffectNames = { "blockDown", "blockInstantDrop", "blockLeftRight", "blockLineDelete",
            "blockRotate", "menuDown", "menuSelect", "menuUp" };
        const int SONG_COUNT = 11;

        static Dictionary<string, SoundEffect> soundEffects = new Dictionary<string, SoundEffect>();
        static Song[] songs = new Song[SONG_COUNT];
        static int currentSong = -1;
        static int requestedSong = -1;
        static bool stopRequested;

        public AudioHandler(Game game) : base(game)
        {
            // The audio importers of the content builder are not available, so the files are
            // copied beside the game and read directly.
            string contentFolder = Path.Combine(AppContext.BaseDirectory, game.Content.RootDirectory);
            foreach (string name in soundEffectNames)
                soundEffects[name] = SoundEffect.FromFile(Path.Combine(contentFolder, "Sounds", name + ".wav"));
            for (int i = 0; i < SONG_COUNT; i++)
                songs[i] = Song.FromUri(i.ToString(), new Uri(Path.Combine(contentFolder, "Music", i + ".ogg"), UriKind.Relative));
            currentSong = requestedSong = -1;
            stopRequested = false;
        }

        public override void Update(GameTime gameTime)
        {
            if (stopRequested)
            {
                MediaPlayer.Stop();
                currentSong = -1;
                stopRequested = false;
            }
            // Music turned off keeps which song was playing, so turning it on plays that again.
            if (!Statistics.isMusicOn)
            {
                if (MediaPlayer.State != MediaState.Stopped)
                    MediaPlayer.Stop();
            }
            else if (requestedSong != -1)
            {
                playImmediately(requestedSong);
                requestedSong = -1;
            }
            // MonoGame's own repeat (MediaPlayer.IsRepeating) stops for good after a few rounds on
            // OpenAL, so a song that has ended is started again here.
            else if (currentSong != -1)
                playImmediately(currentSong);
            base.Update(gameTime);
        }

        /// <summary>
        /// Plays the song at once, unless it is already playing; Update repeats it. While music is
        /// on, it also withdraws a stop asked for before it in the same frame.
        /// </summary>
        public static void playImmediately(int song)
        {
            if (!Statistics.isMusicOn)
                return;
            stopRequested = false;
            if (currentSong == song && MediaPlayer.State == MediaState.Playing)
                return;
            MediaPlayer.Play(songs[song]);
            currentSong = song;
        }

        /// <summary>
        /// Asks for the music to stop; Update stops it in the same frame.
        /// </summary>
        public static void stopImmediately()
        {
            stopRequested = true;
        }

        /// <summary>
        /// Asks for a level song; Update starts it.
        /// </summary>
        public static void playBG(int song)
        {
            requestedSong = song;
        }

        public static void stopBG()
        {
            requestedSong = -1;
            stopImmediately();
        }

        public static void playSoundEffect(string name)
        {
            if (Statistics.isSoundEffectsOn)
                soundEffects[name].Play();
        }
    }
}
