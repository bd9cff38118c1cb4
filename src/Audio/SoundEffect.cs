/*
 * Sound effect asset. Its type selects the mixer, and it also sets looping, 3D output, a cap on
 * simultaneous voices and a list of clip variants. Each variant has a base volume and random
 * volume and pitch ranges. GetClip without an index draws variants from a bag, so every variant is
 * used once before any repeats, then randomizes volume and pitch. Play hands the effect to the SFX
 * manager service.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Scaffold.Audio
{
    [CreateAssetMenu(menuName = "Scaffold/Audio/Sound Effect")]
    public class SoundEffect : ScriptableObject
    {
        #region Inner Types

        public enum EffectTypes
        {
            Sfx,
            Ambient,
            Dialogue,
            UI,
        }

        [Serializable]
        private class ClipData
        {
            [Range(0, 2)]
            public float m_Volume = 1;
            [MinMax(0, 2)]
            public FloatRange m_VolumeRange = new FloatRange(1,1);
            [MinMax(0, 2)]
            public FloatRange m_PitchRange = new FloatRange(1,1);
            public AudioClip m_Clip;

            public override string ToString()
            {
                if (m_Clip == null) return "[None]";
                return m_Clip.name;
            }
        }

        #endregion // Inner Types

        [SerializeField]
        private EffectTypes m_EffectType;

        [Range(0, 2)]
        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private bool m_Spatial;

        [Range(0, 32)]
        [Tooltip("The maximum number of voices that can play this effect simultaneously." +
            "\n0 = No limit." +
            "\n1 = Effect must finish before it can be played again." +
            "\nn = Can play 'n' effects at the same time.")]
        [SerializeField]
        private int m_MaxVoices;

        [SerializeField]
        private List<ClipData> m_Clips = new List<ClipData>();

        /// <summary>
        /// IDs not yet drawn in the current cycle. It is created on first use in GetNextClipID.
        /// </summary>
        private HashSet<int> m_AvailableClipIDs;

        public EffectTypes EffectType { get { return m_EffectType; } }
        public bool Loop { get { return m_Loop; } }
        public bool Spatial { get { return m_Spatial; } }
        public int MaxVoices { get { return m_MaxVoices; } }

        public IEnumerable<AudioClip> GetClips()
        {
            return m_Clips.Select(c => c.m_Clip);
        }

        internal float Volume
        {
            get { return m_Volume; }
            // The setter clamps to 0..1.
            set { m_Volume = Mathf.Clamp01(value); }
        }

        internal int NumClips { get { return m_Clips.Count; } }

        internal bool GetClipInfo(int clipID, out AudioClip clip, out float volume, out FloatRange volumeRange, out FloatRange pitchRange)
        {
            clip = null;
            volume = 1;
            volumeRange = new FloatRange(1,1);
            pitchRange = new FloatRange(1,1);

            // An out-of-range index returns false with a null clip, volume 1 and ranges of 1..1.
            if (clipID < 0 || clipID >= m_Clips.Count) return false;

            clip = m_Clips[clipID].m_Clip;
            volume = m_Clips[clipID].m_Volume;
            volumeRange = m_Clips[clipID].m_VolumeRange;
            pitchRange = m_Clips[clipID].m_PitchRange;
            return true;
        }

        internal bool SetClipInfo(int clipID, AudioClip clip, float volume, FloatRange volumeRange, FloatRange pitchRange)
        {
            if (clipID < 0 || clipID >= m_Clips.Count) return false;

            // ClipData is a class, so the entry in the list is changed in place.
            ClipData data = m_Clips[clipID];
            data.m_Clip = clip;
            data.m_Volume = volume;
            data.m_VolumeRange = volumeRange;
            data.m_PitchRange = pitchRange;
            return true;
        }

        public bool GetClip(out AudioClip clip, out float volume, out float pitch)
        {
            // With an empty list, the ID is 0 and the lookup below finds nothing, so an error is
            // logged and false is returned.
            int id = GetNextClipID();
            return GetClip(id, out clip, out volume, out pitch);
        }

        public bool GetClip(int clipID, out AudioClip clip, out float volume, out float pitch)
        {
            ClipData clipData = m_Clips.ElementAtOrDefault(clipID);
            if (clipData == null)
            {
                Log.Error($"Null clip: name={name} | index={clipID}", this);
                clip = null;
                volume = 0f;
                pitch = 0f;
                return false;
            }

            clip = clipData.m_Clip;
            // Three factors. For example, a random pick of 1.0, a clip volume of 0.8 and an effect
            // volume of 0.5 give 0.4.
            volume = UnityEngine.Random.Range(clipData.m_VolumeRange.Min, clipData.m_VolumeRange.Max) * clipData.m_Volume * m_Volume;
            pitch = UnityEngine.Random.Range(clipData.m_PitchRange.Min, clipData.m_PitchRange.Max);
            return true;
        }

        /// <summary>
        /// Appends to any clips already present. New variants get volume 1 and ranges of 1..1.
        /// </summary>
        public void Init(AudioClip[] clips, EffectTypes effectType)
        {
            m_EffectType = effectType;

            for (int i = 0; i < clips.Length; ++i)
            {
                AudioClip clip = clips[i];
                ClipData data = new ClipData()
                {
                    m_Clip = clip
                };
                m_Clips.Add(data);
            }
        }

        public int Play(GameObject target = null, float delay = 0f, float fadeInDuration = 0f)
        {
            // Returns 0 when there is no audio manager or SFX manager, or when Play refuses the
            // effect.
            int? id = Services.Get<IAudioManager>(false)?.Sfx?.Play(this, target, delay, fadeInDuration);
            return id.GetValueOrDefault();
        }

        private int GetNextClipID()
        {
            // Optimize the 1-clip scenario
            if (m_Clips.Count < 2) return 0;

            // Lazy init
            if (m_AvailableClipIDs == null) m_AvailableClipIDs = new HashSet<int>();

            // Otherwize, pick a random ID from the available ones
            if (!m_AvailableClipIDs.Any())
            {
                // Repool available IDs
                for (int i = 0; i < m_Clips.Count; ++i)
                {
                    m_AvailableClipIDs.Add(i);
                }
            }

            // Pick one
            int rand = UnityEngine.Random.Range(0, m_AvailableClipIDs.Count);
            // rand is always below Count, so the element exists. The pick goes by the set's
            // enumeration order.
            int id = m_AvailableClipIDs.ElementAtOrDefault(rand);
            m_AvailableClipIDs.Remove(id);
            return id;
        }
    }
}
