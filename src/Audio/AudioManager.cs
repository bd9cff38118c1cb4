/*
 * Holds the six mixer references and exposes them, along with the music and sfx services, through
 * the audio manager service. In Start it publishes each assigned mixer's linear volume as a
 * console variable. On destroy it removes its service registration and every variable it added.
 */
using UnityEngine;
using Scaffold.Console;

namespace Scaffold.Audio
{
    internal sealed class AudioManager : MonoBehaviour, IAudioManager
    {
        [SerializeField] private Mixer m_MasterMixer;
        [SerializeField] private Mixer m_MusicMixer;
        [SerializeField] private Mixer m_SfxMixer;
        [SerializeField] private Mixer m_AmbientMixer;
        [SerializeField] private Mixer m_DialogueMixer;
        [SerializeField] private Mixer m_UIMixer;

        private ServiceRef<IMusicManager> m_MusicManager;
        private ServiceRef<ISfxManager> m_SfxManager;

        private void Awake()
        {
            Services.Register<IAudioManager>(this);
        }

        private void Start()
        {
            // Start runs after Awake on the objects loaded with this one, so a console manager
            // that registers in its own Awake can already be found here.
            RegisterCVars();
        }

        private void OnDestroy()
        {
            Services.Unregister<IAudioManager>(this);
            UnregisterCVars();
        }

        public IMusicManager Music => m_MusicManager.Ref;

        public ISfxManager Sfx => m_SfxManager.Ref;

        public IMixer MasterMixer => m_MasterMixer;

        public IMixer MusicMixer => m_MusicMixer;

        public IMixer SfxMixer => m_SfxMixer;

        public IMixer AmbientMixer => m_AmbientMixer;

        public IMixer DialogueMixer => m_DialogueMixer;

        public IMixer UIMixer => m_UIMixer;

        private void RegisterCVars()
        {
            var cvars = Services.Get<ICVarManager>();

            // Unassigned mixers get no variable, so the console lists only the channels that
            // exist.
            void RegisterMixer(string id, string description, IMixer mixer)
            {
                if (mixer == null)
                {
                    return;
                }

                // Passing this as the owner lets UnregisterAll remove all of these variables in
                // one call. Values are linear volumes declared with a 0 to 1 range; for example,
                // 0.5 sets the mixer's Volume to 0.5, which the mixer converts to decibels.
                cvars.Register(new FloatCVar(
                    id,
                    this,
                    description,
                    () => mixer.Volume,
                    v => mixer?.SetVolume(v),
                    new FloatRange(0, 1)));
            }

            // With no console manager nothing is registered, and the mixers still work without
            // console access.
            if (cvars != null)
            {
                RegisterMixer("audio_volume", "Master volume", m_MasterMixer);
                RegisterMixer("audio_volume_music", "Music volume", m_MusicMixer);
                RegisterMixer("audio_volume_sfx", "Sfx volume", m_SfxMixer);
                RegisterMixer("audio_volume_ambient", "Ambient volume", m_AmbientMixer);
                RegisterMixer("audio_volume_dialogue", "Dialogue volume", m_DialogueMixer);
                RegisterMixer("audio_volume_ui", "UI volume", m_UIMixer);
            }
        }

        private void UnregisterCVars()
        {
            var cvars = Services.Get<ICVarManager>();
            // Removes only the variables owned by this instance.
            cvars?.UnregisterAll(this);
        }
    }
}
