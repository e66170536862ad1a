/*
 * Checks AudioManagerController's sound playback against real WAV files written to a temporary
 * folder per test. The constructor points Player's Resources and StreamingAssets paths there, and
 * WriteResource and WriteBundle place clips where each load type looks. Each sound shows up as a
 * child of the manager named after it, whose AudioSource the Playing helper inspects. Clip lengths
 * are chosen so that Player.Run can step past the end of one sound while another still plays.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

namespace BluChat.Tests
{
    public class SoundTests : SceneTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty folder.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("bluchat").FullName;

        public SoundTests()
        {
            Player.ResourcesPath = Path.Combine(_dir, "Resources");
            Player.StreamingAssetsPath = Path.Combine(_dir, "StreamingAssets");
        }

        /// <summary>
        /// Builds an 8-bit mono PCM WAV at 8000 Hz whose samples are all zero, one byte per sample.
        /// For 0.5 s, n = 4000 data bytes and the RIFF size is 36 + 4000 = 4036, where 36 covers
        /// the rest of the header after the size field.
        /// </summary>
        private static byte[] Wav(float seconds)
        {
            int rate = 8000, n = (int)(rate * seconds);
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + n);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // The fmt chunk holds 16 bytes: format 1 (PCM), one channel, the sample rate, then
            // byte rate and block align, which equal rate and 1 because each sample is a single
            // byte.
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(rate);
            w.Write(rate);
            w.Write((short)1);
            w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(n);
            w.Write(new byte[n]);
            return stream.ToArray();
        }

        private static void WriteResource(string name, float seconds)
        {
            string path = Path.Combine(Player.ResourcesPath, "Audio", name + ".wav");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Wav(seconds));
        }

        private static void WriteBundle(string name, float seconds)
        {
            // The bundle is a zip named after the sound under StreamingAssets/Android, holding
            // name.wav; SoundPlay with its default load type reads it in the first test.
            string path = Path.Combine(Player.StreamingAssetsPath, "Android", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (Stream entry = zip.CreateEntry(name + ".wav").Open())
                entry.Write(Wav(seconds));
        }

        private static bool Playing(Component owner, string name)
        {
            // A sound counts as playing only while a child of that name exists and its AudioSource
            // is playing; a removed child gives false.
            Transform child = owner.transform.Find(name);
            return child != null && child.GetComponent<AudioSource>().isPlaying;
        }

        [Fact]
        public void SoundsPlayFromResourcesAndFromABundleUntilTheirClipEnds()
        {
            WriteResource("click", 0.5f);
            WriteBundle("bell", 1f);
            AudioManagerController audio = AudioManagerController.GetInStance();

            // click (0.5 s) loads from Resources and is playing at once, while bell (1 s) goes
            // through the bundle path and is only checked after 0.2 s.
            audio.SoundPlay("click", 1f, LoadResourceType.LocalRes);
            audio.SoundPlay("bell");
            Assert.True(Playing(audio, "click"));
            Player.Run(0.2f);
            Assert.True(Playing(audio, "bell"));
            // At 0.7 s click has ended and its child is gone while bell plays on; by 1.3 s both
            // children have been removed.
            Player.Run(0.5f);
            Assert.Null(audio.transform.Find("click"));
            Assert.True(Playing(audio, "bell"));
            Player.Run(0.6f);
            Assert.Equal(0, audio.transform.childCount);
            // Playing bell again after it was cleaned up must work, and nothing may have been
            // logged throughout.
            audio.SoundPlay("bell");
            Player.Run(0.2f);
            Assert.True(Playing(audio, "bell"));
            Assert.Empty(Logs);
        }

        [Fact]
        public void RepeatsAreCappedAtMaxAudioCountUntilPlaysEnd()
        {
            WriteResource("click", 0.5f);
            AudioManagerController audio = AudioManagerController.GetInStance();
            audio.MaxAudioCount = 2;

            // With MaxAudioCount 2, four requests leave three children, so the last one is
            // refused. Once all of them end after 0.6 s, a new request plays again.
            for (int i = 0; i < 4; i++) audio.SoundPlay("click", 1f, LoadResourceType.LocalRes);
            Assert.Equal(3, audio.transform.childCount);
            Player.Run(0.6f);
            Assert.Equal(0, audio.transform.childCount);
            audio.SoundPlay("click", 1f, LoadResourceType.LocalRes);
            Assert.True(Playing(audio, "click"));
        }

        [Fact]
        public void PauseStopAndReplay()
        {
            WriteResource("click", 2f);
            WriteResource("bell", 2f);
            AudioManagerController audio = AudioManagerController.GetInStance();
            AudioSource music = Build("Music", go => go.AddComponent<AudioSource>()).GetComponent<AudioSource>();
            music.clip = AudioClip.Create("music", 8000, 1, 8000, false);
            music.Play();
            audio.SoundPlay("click", 1f, LoadResourceType.LocalRes);
            audio.SoundPlay("bell", 1f, LoadResourceType.LocalRes);

            // SoundPause pauses only bell, the latest sound, and leaves click. SoundAllPause also
            // pauses the Music source, which is not the manager's child, and RePlaySource resumes
            // all three.
            audio.SoundPause();
            Assert.False(Playing(audio, "bell"));
            Assert.True(Playing(audio, "click"));
            audio.SoundAllPause();
            Assert.False(Playing(audio, "click") || music.isPlaying);
            audio.RePlaySource();
            Assert.True(Playing(audio, "click") && Playing(audio, "bell") && music.isPlaying);

            audio.SoundStop("click");
            // The stopped child disappears only after a frame, because Unity destroys objects at
            // the end of the frame.
            Player.Step();
            Assert.Null(audio.transform.Find("click"));
            Assert.True(Playing(audio, "bell"));
        }

        [Fact]
        public void PlaySoundBehaviourPlaysAfterItsDelay()
        {
            AudioSource source = null;
            Build("Voice", go =>
            {
                source = go.AddComponent<AudioSource>();
                // 16000 samples at 8000 Hz make a 2 s clip, so it cannot have finished by 0.6 s.
                // With DelayTimes 0.5 it must be silent at 0.4 s and playing by 0.6 s.
                source.clip = AudioClip.Create("voice", 16000, 1, 8000, false);
                var play = go.AddComponent<PlaySoundBehaviour>();
                play.AudioSource = source;
                play.DelayTimes = 0.5f;
            });
            Player.Run(0.4f);
            Assert.False(source.isPlaying);
            Player.Run(0.2f);
            Assert.True(source.isPlaying);
        }
    }
}
