/*
 * Plays one timed rumble effect at a time and drives the current gamepad's motors from it every
 * frame, scaled by a global intensity. Play stores the effect and its unscaled start time. Update
 * ends the effect once its duration has passed, then writes the motor speeds, so the motors drop
 * to zero in that same frame. Enabling, input scheme changes and scene context changes all go
 * through the same Play and StopAll paths. Two console variables expose the enabled flag and the
 * intensity.
 */
using Scaffold.Console;
using Scaffold.Input;
using Scaffold.Scenes;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Haptics
{
    public class HapticsManager : MonoBehaviour, IHapticsManager
    {
        /// <summary>
        /// This effect plays whenever haptics are switched on and when the scheme changes to
        /// gamepad or touch; if it is left empty, Play rejects null and nothing plays.
        /// </summary>
        [Tooltip("The effect to play when haptics are activated.")]
        [SerializeField]
        private HapticsEffect m_EnabledEffect;

        bool m_IsEnabled = true;
        float m_Intensity = 1;

        /// <summary>
        /// Holds the effect that is playing, or null when idle; m_StartedAt holds its start in
        /// unscaled seconds and is negative infinity while idle.
        /// </summary>
        private HapticsEffect m_Effect;
        float m_StartedAt = float.NegativeInfinity;

        private ServiceRef<IInputManager> m_InputManager;
        private ServiceRef<ISceneManager> m_SceneManager;

        /// <summary>
        /// Invoked after the manager has started playing an effect.
        /// </summary>
        public event IHapticsManager.EffectStartedDelegate EffectStarted;

        /// <summary>
        /// Invoked after the manager has finished playing an effect.
        /// </summary>
        public event IHapticsManager.EffectEndedDelegate EffectEnded;

        /// <summary>
        /// Invoked after the manager has stopped playing effects.
        /// </summary>
        public event IHapticsManager.StoppedDelegate Stopped;

        protected void Awake()
        {
            Services.Register<IHapticsManager>(this);
        }

        protected void Start()
        {
            if (m_InputManager.Ref != null)
            {
                m_InputManager.Ref.SchemeChanged += InputManager_SchemeChanged;
            }

            if (m_SceneManager.Ref != null)
            {
                m_SceneManager.Ref.ContextChanging += SceneManager_ContextChanging;
            }

            RegisterCVars();
        }

        protected void OnDestroy()
        {
            Services.Unregister<IHapticsManager>(this);

            if (m_InputManager.HasRef)
            {
                m_InputManager.Ref.SchemeChanged -= InputManager_SchemeChanged;
            }

            if (m_SceneManager.HasRef)
            {
                m_SceneManager.Ref.ContextChanging -= SceneManager_ContextChanging;
            }

            StopAll();

            UnregisterCVars();
        }

        protected void Update()
        {
            // End effect
            if (m_Effect != null)
            {
                // The effect ends once time leaves the window from its start to start plus
                // duration; an effect started at 10.0 with duration 0.5 ends on the first frame at
                // or after 10.5.
                if (Time.unscaledTime < m_StartedAt || Time.unscaledTime >= m_StartedAt + m_Effect.Duration)
                {
                    // State is cleared before EffectEnded is raised, so if a handler calls Play,
                    // the new effect is not wiped out.
                    HapticsEffect previousEffect = m_Effect;
                    m_Effect = null;
                    m_StartedAt = float.NegativeInfinity;

                    EffectEnded?.Invoke(previousEffect);
                }
            }

            // These run every frame, even with no effect, so the motors are driven to zero once
            // nothing is playing.
            SyncGamepad();
            SyncTouch();
        }

        /// <inheritdoc />
        public bool IsSupported
        {
            get { return true; }
        }

        /// <inheritdoc />
        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set
            {
                // Setting the same value returns early, so the enabled effect is not replayed and
                // Stopped is not raised again.
                if (m_IsEnabled == value)
                {
                    return;
                }

                m_IsEnabled = value;
                if (m_IsEnabled)
                {
                    Play(m_EnabledEffect);
                }
                else
                {
                    StopAll();
                }
            }
        }

        /// <inheritdoc />
        public float Intensity
        {
            get { return m_Intensity; }
            // Any value is stored as given and is applied as the motor speed multiplier on the
            // next Update.
            set { m_Intensity = value; }
        }

        /// <inheritdoc />
        public void SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        /// <inheritdoc />
        public void SetIntensity(float intensity)
        {
            Intensity = intensity;
        }

        /// <inheritdoc />
        public bool Play(HapticsEffect effect)
        {
            if (effect == null)
            {
                return false;
            }

            // A disabled manager refuses the effect and returns false; otherwise the new effect
            // replaces any current one and its timing restarts.
            if (!m_IsEnabled)
            {
                return false;
            }

            m_Effect = effect;
            m_StartedAt = Time.unscaledTime;

            EffectStarted?.Invoke(m_Effect);

            return true;
        }

        /// <inheritdoc />
        public void StopAll()
        {
            m_Effect = null;
            m_StartedAt = float.NegativeInfinity;

            // Stop all plugged in gamepads
            foreach (Gamepad gamepad in Gamepad.all)
            {
                gamepad.ResetHaptics();
            }

            Stopped?.Invoke();
        }

        /// <summary>
        /// Registers CVars.
        /// </summary>
        private void RegisterCVars()
        {
            ICVarManager cvarManager = Services.Get<ICVarManager>();
            if (cvarManager != null)
            {
                // Both console variables go through the properties, so toggling input_haptics from
                // the console plays the enabled effect or stops everything, exactly as IsEnabled
                // does.
                cvarManager.Register(new BoolCVar("input_haptics", this, "Haptics enabled",
                    () => IsEnabled,
                    isEnabled => IsEnabled = isEnabled));

                cvarManager.Register(new FloatCVar("input_haptics_intensity", this, "Haptics intensity",
                    () => Intensity,
                    intensity => Intensity = intensity));
            }
        }

        /// <summary>
        /// De-registers CVars.
        /// </summary>
        private void UnregisterCVars()
        {
            ICVarManager cvarManager = Services.Get<ICVarManager>();
            cvarManager?.UnregisterAll(this);
        }

        /// <summary>
        /// Invoked when the input scheme has changed.
        /// </summary>
        private void InputManager_SchemeChanged(Schemes scheme)
        {
            if (!m_IsEnabled)
            {
                return;
            }

            // Gamepad and touch schemes play the enabled effect as feedback for the switch; any
            // other scheme stops playback.
            switch (scheme)
            {
                case Schemes.Gamepad:
                case Schemes.Touch:
                    {
                        Play(m_EnabledEffect);
                        break;
                    }

                default:
                    {
                        StopAll();
                        break;
                    }
            }
        }

        /// <summary>
        /// Invoked when the context is changing.
        /// </summary>
        private void SceneManager_ContextChanging()
        {
            // Stopping here keeps an effect from carrying over into the new context.
            StopAll();
        }

        /// <summary>
        /// Syncs haptics to plugged in gamepads.
        /// </summary>
        private void SyncGamepad()
        {
            if (m_InputManager.Ref?.Scheme != Schemes.Gamepad)
            {
                return;
            }

            Gamepad gamepad = Gamepad.current;
            if (gamepad == null)
            {
                return;
            }

            float lowFrequency = 0;
            float highFrequency = 0;

            if (m_Effect != null)
            {
                highFrequency = m_Effect.HighFrequency;
                lowFrequency = m_Effect.LowFrequency;
            }

            // With low 0.4, high 0.8 and intensity 0.5, the motors get 0.2 and 0.4.
            gamepad.SetMotorSpeeds(lowFrequency * m_Intensity, highFrequency * m_Intensity);
        }

        /// <summary>
        /// Syncs haptics to mobile devices.
        /// </summary>
        private void SyncTouch()
        {

        }
    }
}
