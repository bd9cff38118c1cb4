/*
 * Tests the audio managers on a scene built in the constructor, which xUnit runs again for every
 * test. Each bus gets its own Mixer component over one shared AudioMixer asset, with parameters
 * named after the bus, and the music, sfx, ambient and listener managers sit on the same object.
 * Tests start sounds through the managers or through scene components, advance the player with
 * Frames and then read AudioSources, mixer values and raised events. Voices are looked up by id
 * through TryGetVoiceDetails, which also proves the id is still known.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Scaffold.Audio;
using Scaffold.Console;
using Scaffold.DebugMonitors;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Object = UnityEngine.Object;

namespace Scaffold.Tests
{
    public class AudioTests : PlayerTest
    {
        /// <summary>
        /// The single mixer asset every bus writes to. Tests read its exposed parameters directly,
        /// for example "MusicVolume".
        /// </summary>
        private readonly AudioMixer m_Asset;
        private readonly IConsoleManager m_Console;
        private readonly IAudioManager m_Audio;

        /// <summary>
        /// The audio manager with a mixer per bus over one mixer asset, and the other audio
        /// managers, as the example's scene holds them.
        /// </summary>
        public AudioTests()
        {
            m_Asset = Resources.Load<AudioMixer>("Audio/Mixer");
            m_Console = Create("Console", typeof(CVarManager), typeof(ConsoleManager)).GetComponent<ConsoleManager>();
            var go = Create("Audio");
            // Kept inactive until every mixer field and manager reference is set, so the managers
            // enable with a complete setup.
            go.SetActive(false);
            var manager = Add(go, "Scaffold.Audio.AudioManager");
            // Each bus's group is named after the bus, so tests can check routing through
            // source.outputAudioMixerGroup.name. Its parameters become, for example, "MusicVolume"
            // and "MusicFade", and the manager field becomes m_MusicMixer.
            foreach (var bus in new[] { "Master", "Music", "Sfx", "Ambient", "Dialogue", "UI" })
            {
                var mixer = Add(go, "Scaffold.Audio.Mixer");
                var group = ScriptableObject.CreateInstance<AudioMixerGroup>();
                group.name = bus;
                Player.SetField(mixer, "m_Mixer", m_Asset);
                Player.SetField(mixer, "m_MixerGroup", group);
                Player.SetField(mixer, "m_VolumeName", bus + "Volume");
                Player.SetField(mixer, "m_FaderName", bus + "Fade");
                Player.SetField(manager, $"m_{bus}Mixer", mixer);
            }
            foreach (var name in new[] { "MusicManager", "SfxManager", "AmbientSfxManager", "AudioListenerManager" })
            {
                Add(go, "Scaffold.Audio." + name);
            }
            go.SetActive(true);
            m_Audio = (IAudioManager)manager;
            Frames();
        }

        private ISfxManager Sfx => m_Audio.Sfx;

        /// <summary>
        /// One channel at 1000 samples per second, so the sample count is seconds times 1000. For
        /// example, 0.25 s gives 250 samples and a clip of exactly that length.
        /// </summary>
        private static AudioClip Clip(float seconds) => AudioClip.Create("Clip", (int)(seconds * 1000), 1, 1000, false);

        /// <summary>
        /// A single-clip effect whose type picks the bus it plays on. Loop is set through the
        /// private field.
        /// </summary>
        private static SoundEffect Effect(float seconds, SoundEffect.EffectTypes type = SoundEffect.EffectTypes.Sfx, bool loop = false)
        {
            var effect = ScriptableObject.CreateInstance<SoundEffect>();
            effect.Init(new[] { Clip(seconds) }, type);
            Player.SetField(effect, "m_Loop", loop);
            return effect;
        }

        private static SimpleMusicTrack Track(string name)
        {
            var track = ScriptableObject.CreateInstance<SimpleMusicTrack>();
            track.name = name;
            Player.SetField(track, "m_Clip", Clip(10f));
            return track;
        }

        /// <summary>
        /// Sets a private enum field from an int, converted to the field's own enum type with
        /// Enum.ToObject.
        /// </summary>
        private static void SetEnum(Object target, string field, int value)
        {
            var info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            info.SetValue(target, Enum.ToObject(info.FieldType, value));
        }

        /// <summary>
        /// Fails the test unless the id is still a live voice whose details carry the same id, then
        /// returns that voice's AudioSource.
        /// </summary>
        private AudioSource Voice(int id)
        {
            Assert.True(Sfx.TryGetVoiceDetails(id, out _, out var info));
            Assert.Equal(id, info.Id);
            return info.Source;
        }

        [Fact]
        public void VolumeCVarSetsTheMixerParameterInDecibels()
        {
            // 0.25 linear becomes 20 × log10(0.25) ≈ -12.04 dB on MusicVolume. The Volume property
            // must still read back the linear 0.25.
            m_Console.Execute("set audio_volume_music 0.25");
            Frames(2);

            Assert.True(m_Asset.GetFloat("MusicVolume", out var db));
            Assert.Equal(-12.04f, db, 2);
            Assert.Equal(0.25f, m_Audio.MusicMixer.Volume, 3);
        }

        [Fact]
        public void MixerFadeRunsOnUnscaledTimeAndASetValueKillsIt()
        {
            // With timeScale 0, scaled time never advances, so any fade progress proves the fade
            // runs on unscaled time. The ranges expect 15 frames to land mid-fade and 35 to pass
            // its end. A fade to 0 must floor at -80 dB.
            Time.timeScale = 0f;
            m_Audio.SfxMixer.SetFade(0f, 0.5f);
            Frames(15);
            Assert.InRange(m_Audio.SfxMixer.Fade, 0.3f, 0.7f);
            Frames(20);
            Assert.Equal(-80f, m_Audio.SfxMixer.FadeDb);

            m_Audio.SfxMixer.SetFade(1f, 0.5f);
            Frames(5);
            // A fade without a duration, set mid-fade, must stop the running fade toward 1.
            // Otherwise 40 frames later the value would be 1, not 0.5.
            m_Audio.SfxMixer.SetFade(0.5f);
            Frames(40);
            Assert.Equal(0.5f, m_Audio.SfxMixer.Fade, 3);
        }

        [Fact]
        public void MusicSwitchCrossFadesToTheNewTrackThenStops()
        {
            var music = m_Audio.Music;
            var events = new List<string>();
            music.TrackChanging += (a, b) => events.Add($"changing {a.name}>{b.name}");
            music.TrackStarted += t => events.Add("started " + t.name);
            music.Stopped += t => events.Add("stopped " + t.name);
            var first = Track("First");
            var second = Track("Second");
            var go = Create("PlayMusic");
            go.SetActive(false);
            var playMusic = go.AddComponent<PlayMusic>();
            Player.SetField(playMusic, "m_Track", first);
            // Setting the start action on the inactive PlayMusic makes enabling it start First, as
            // the playing source checked below shows.
            SetEnum(playMusic, "m_OnStartAction", 1);
            go.SetActive(true);
            Frames(3);
            // Voice 0 is the music source. The same AudioSource is reused for the next track,
            // which is why its clip is checked before and after the switch.
            Assert.True(music.TryGetVoiceDetails(0, out _, out var info));
            var source = info.Source;
            Assert.True(source.isPlaying);
            Assert.Equal("Music", source.outputAudioMixerGroup.name);

            // Mid-switch, the source still holds First and the music mixer fade sits between its
            // ends. After the switch the clip is Second and the fade is back at 1, so the
            // cross-fade runs on the mixer while one source changes clips.
            music.Play(second, 0.5f);
            Frames(15);
            Assert.True(music.IsSwitching);
            Assert.Same(first.Clip, source.clip);
            Assert.InRange(m_Audio.MusicMixer.Fade, 0.01f, 0.99f);

            Frames(30);
            Assert.Same(second, music.Current);
            Assert.Same(second.Clip, source.clip);
            Assert.True(source.isPlaying);
            Assert.Equal(1f, m_Audio.MusicMixer.Fade, 3);

            music.Stop(0.2f);
            Frames(20);
            Assert.True(music.IsStopped);
            Assert.False(source.isPlaying);
            // Stop raises Stopped for the current track. TrackChanging fires once, between the two
            // TrackStarted events.
            Assert.Equal(new[] { "started First", "changing First>Second", "started Second", "stopped Second" }, events);
        }

        [Fact]
        public void MusicPlayAskedForByAnEventHandlerIsKept()
        {
            var music = m_Audio.Music;
            var first = Track("First");
            var second = Track("Second");
            // The handler asks for Second from inside TrackStarted for First. That request must
            // survive the event that raised it, leaving Second current.
            music.TrackStarted += t =>
            {
                if (t == first) music.Play(second, 0f);
            };
            music.Play(first);
            Frames(10);
            Assert.Same(second, music.Current);
        }

        [Fact]
        public void IntroPlaysThenBodyOnTheDspClock()
        {
            // The intro plays on voice 0 and the body on voice 1. The body is scheduled on the DSP
            // clock to begin where the intro ends, 0.5 s in.
            var track = ScriptableObject.CreateInstance<IntroAndBodyMusicTrack>();
            Player.SetField(track, "m_IntroClip", Clip(0.5f));
            Player.SetField(track, "m_BodyClip", Clip(1f));
            m_Audio.Music.Play(track);
            Frames();
            m_Audio.Music.TryGetVoiceDetails(0, out _, out var intro);
            m_Audio.Music.TryGetVoiceDetails(1, out _, out var body);

            Frames(30);
            Assert.InRange(intro.Source.time, 0.2f, 0.4f);
            // Scheduled but not yet audible, the body source already reports isPlaying while its
            // time stays 0.
            Assert.True(body.Source.isPlaying);
            Assert.Equal(0f, body.Source.time);

            Frames(30);
            Assert.False(intro.Source.isPlaying);
            Assert.InRange(body.Source.time, 0.2f, 0.4f);
            Assert.True(m_Audio.Music.IsPlaying);
        }

        [Fact]
        public void VoiceEndsWhenItsClipHasPlayedAndItsSourceIsReused()
        {
            // The 0.25 s clip ends well within 120 frames. The voice is then gone by id and by
            // effect, yet its AudioSource is pooled. The next play gets a new id but the same
            // source, re-routed to the UI group.
            var effect = Effect(0.25f);
            int first = Sfx.Play(effect);
            var source = Voice(first);
            Assert.Equal("Sfx", source.outputAudioMixerGroup.name);

            Frames(120);
            Assert.False(source.isPlaying);
            Assert.False(Sfx.IsPlaying(first));
            Assert.Empty(Sfx.GetVoiceIds(effect));

            int second = Sfx.Play(Effect(0.25f, SoundEffect.EffectTypes.UI));
            Assert.NotEqual(first, second);
            Assert.Same(source, Voice(second));
            Assert.Equal("UI", source.outputAudioMixerGroup.name);
        }

        [Fact]
        public void MaxVoicesRefusesOneMoreAndFadeInEndsAtThePickedVolume()
        {
            var effect = Effect(5f);
            Player.SetField(effect, "m_MaxVoices", 1);
            Player.SetField(effect, "m_Volume", 0.5f);
            // Fades in over 0.2 s, starting at volume 0. With m_MaxVoices 1, a second Play of the
            // same effect is refused and returns 0. After the fade the volume settles at the
            // effect's 0.5.
            int id = Sfx.Play(effect, null, 0f, 0.2f);

            Assert.Equal(0, Sfx.Play(effect));
            Assert.Equal(0f, Voice(id).volume);
            Frames(20);
            Assert.Equal(0.5f, Voice(id).volume, 3);
        }

        [Fact]
        public void PlaySfxFollowsItsObjectAndStopsAfterItsStopDelay()
        {
            var go = Create("Emitter");
            go.SetActive(false);
            var playSfx = go.AddComponent<PlaySfx>();
            Player.SetField(playSfx, "m_Effect", Effect(5f, loop: true));
            Player.SetField(playSfx, "m_StopDelay", 0.5f);
            // This location setting makes the voice's source follow the emitter, which the
            // position check below confirms.
            SetEnum(playSfx, "m_Location", 1);
            go.SetActive(true);
            Frames(2);
            var source = Voice(Assert.Single(Sfx.AllVoiceIds));
            go.transform.position = new Vector3(5f, 0f, 2f);
            Frames();
            Assert.Equal(go.transform.position, source.transform.position);

            // Disabling the emitter does not stop a looping effect at once. For the 0.5 s stop
            // delay it keeps playing at full volume with no fade, and only afterwards stops.
            go.SetActive(false);
            Frames(15);
            Assert.True(source.isPlaying);
            Assert.Equal(1f, source.volume);
            Frames(20);
            Assert.False(source.isPlaying);
        }

        [Fact]
        public void AmbienceKeepsOneVoiceAndFadesOutTheOld()
        {
            var ambient = Services.Get<IAmbientSfxManager>();
            var next = Effect(5f, SoundEffect.EffectTypes.Ambient, true);
            // A plain sfx effect is refused. Only an ambient effect is accepted.
            Assert.False(ambient.Play(Effect(5f)));
            Assert.True(ambient.Play(Effect(5f, SoundEffect.EffectTypes.Ambient, true)));
            Frames(2);
            Assert.True(ambient.TryGetVoiceDetails(out _, out var old));
            Assert.Equal("Ambient", old.Source.outputAudioMixerGroup.name);

            // Playing a new ambience makes it current with NumVoices 1 at once. The old voice
            // keeps sounding while its volume fades out, and stops within the next 60 frames.
            Assert.True(ambient.Play(next));
            Frames(15);
            Assert.True(old.Source.isPlaying);
            Assert.InRange(old.Source.volume, 0.01f, 0.99f);
            Assert.Same(next, ambient.Current);
            Assert.Equal(1, ambient.NumVoices);
            Frames(60);
            Assert.False(old.Source.isPlaying);
        }

        [Fact]
        public void ListenerFollowsTheTopPriorityVirtualListener()
        {
            var rig = Create("Rig");
            // The ear is a child of a rig offset to x = 10. Matching world positions below prove
            // the manager places the ear in world space, not relative to its parent.
            rig.transform.position = new Vector3(10f, 0f, 0f);
            var ear = Create("Ear", typeof(AudioListener));
            ear.transform.SetParent(rig.transform);
            Player.SetField(Services.Get<IAudioListenerManager>(), "m_Listeners", new[] { ear.transform });
            var low = Create("Low", typeof(VirtualAudioListener));
            low.transform.position = new Vector3(0f, 1f, 0f);
            var high = Create("High");
            high.SetActive(false);
            // The priority is set while the object is inactive so the listener is enabled with
            // priority 5. It then outranks Low, and Low takes over again once High is disabled.
            Player.SetField(high.AddComponent<VirtualAudioListener>(), "m_Priority", 5);
            high.transform.position = new Vector3(0f, 0f, 7f);
            high.SetActive(true);
            Frames();
            Assert.Equal(high.transform.position, ear.transform.position);

            high.SetActive(false);
            Frames();
            Assert.Equal(low.transform.position, ear.transform.position);
        }

        [Fact]
        public void MonitorsListTheMusicAndSkipAGoneVoice()
        {
            var monitors = Create("Monitors");
            var music = Add(monitors, "Scaffold.Audio.MusicDebugMonitor");
            var sfx = Add(monitors, "Scaffold.Audio.SfxDebugMonitor");
            m_Audio.Music.Play(Track("Theme"));
            int gone = Sfx.Play(Effect(5f));
            int kept = Sfx.Play(Effect(5f));
            // Destroying the voice's object without telling the manager leaves a stale id. The sfx
            // monitor must leave it out of its label and still list the other voice.
            Object.Destroy(Voice(gone).gameObject);
            Frames(2);

            Assert.Contains("Theme", Label(music));
            var label = Label(sfx);
            Assert.DoesNotContain($"{gone}:", label);
            Assert.Contains($"{kept}:", label);
        }

        private static string Label(Component monitor)
        {
            var getLabel = monitor.GetType().GetMethod("GetLabel", BindingFlags.Instance | BindingFlags.NonPublic);
            // GetLabel is private, so it is called by reflection with a top-left config.
            return (string)getLabel.Invoke(monitor, new object[] { new Config(0, Locations.TopLeft) });
        }
    }
}
