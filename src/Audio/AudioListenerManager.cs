/*
 * Keeps a fixed array of real listener transforms in step with whichever registered virtual audio
 * listeners have the highest priority. Register and Unregister keep the registered list sorted
 * with the highest priority first and set a dirty flag. Each LateUpdate, SyncListeners rebuilds
 * the current set only when that flag is set, but it copies poses every frame. The i-th current
 * listener drives the i-th transform. When no listener is current, only the first transform stays
 * active, at its local origin. The manager registers itself as a service while it exists.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Scaffold.Audio
{
	internal sealed class AudioListenerManager : MonoBehaviour, IAudioListenerManager
	{
		/// <summary>
		/// Registered virtual listeners, ordered by descending priority.
		/// </summary>
		private readonly List<VirtualAudioListener> m_Registered = new List<VirtualAudioListener>();
		/// <summary>
		/// Rebuilt from m_Registered only when m_IsDirty is set; it holds the listeners that share
		/// the top priority.
		/// </summary>
		private readonly List<VirtualAudioListener> m_Current = new List<VirtualAudioListener>();

		/// <summary>
		/// Real listener transforms, matched to m_Current by index; null entries are skipped.
		/// </summary>
		[SerializeField]
		private Transform[] m_Listeners;
		private bool m_IsDirty;

		private void Awake() { Services.Register<IAudioListenerManager>(this); }

		private void OnDestroy() { Services.Unregister<IAudioListenerManager>(this); }
		
		private void LateUpdate()
		{
			SyncListeners();
		}

		public int NumCurrent { get { return m_Current.Count; } }

		public VirtualAudioListener Current { get { return m_Current.FirstOrDefault(); } }

		public Vector3 ListenerPosition
		{
			get
			{
				Transform listener = m_Listeners.FirstOrDefault();
				return listener.Ref()?.transform.position ?? Vector3.zero;
			}
		}
		public Quaternion ListenerRotation
		{
			get
			{
				Transform listener = m_Listeners.FirstOrDefault();
				return listener.Ref()?.transform.rotation ?? Quaternion.identity;
			}
		}

		public VirtualAudioListener GetCurrent(int index)
		{
			return m_Current.ElementAtOrDefault(index);
		}

		public Quaternion GetListenerRotation(int index)
		{
			Transform listener = m_Listeners.ElementAtOrDefault(index);
			return listener.Ref()?.rotation ?? Quaternion.identity;
		}

		public Vector3 GetListenerPosition(int index)
		{
			Transform listener = m_Listeners.ElementAtOrDefault(index);
			return listener.Ref()?.position ?? Vector3.zero;
		}

		public void Register(VirtualAudioListener listener)
		{
			if (listener != null && !m_Registered.Contains(listener))
			{
				// Add to the end of the list
				m_Registered.Add(listener);

				// Highest priority first
				m_Registered.Sort((x, y) => -x.Priority.CompareTo(y.Priority));
				m_IsDirty = true;
			}
		}

		public void Unregister(VirtualAudioListener listener)
		{
			if (listener != null && m_Registered.Remove(listener))
			{
				m_IsDirty = true;
			}
		}

		private void SyncListeners()
		{
			if (m_IsDirty)
			{
				m_Current.Clear();
				// An empty list gives -1, and a negative top priority also fails the check below,
				// so only priorities of 0 or more can ever become current.
				int matchPriority = m_Registered.FirstOrDefault().Ref()?.Priority ?? -1;
				if (matchPriority >= 0)
				{
					// Ties are all kept. For example, priorities 5, 5 and 3 give two current
					// listeners, and both have priority 5.
					m_Current.AddRange(m_Registered.Where(l => l.Priority == matchPriority));
				}
			}

			if (m_Current.Count > 0)
			{
				for (int i = 0; i < m_Listeners.Length; ++i)
				{
					if (m_Listeners[i] == null) continue;

					// The current listener at index i drives transform i. Current listeners beyond
					// the array length are ignored.
					VirtualAudioListener actual = m_Current.ElementAtOrDefault(i);
					Transform local = m_Listeners[i];
					if (i < m_Current.Count)
					{
						local.gameObject.SetActive(true);
						// Takes the world pose of the virtual listener.
						local.transform.SetPositionAndRotation(actual.Ref()?.transform.position ?? Vector3.zero, actual.Ref()?.transform.rotation ?? Quaternion.identity);
					}
					else
					{
						// Transforms with no matching current listener are switched off.
						local.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				for (int i = 0; i < m_Listeners.Length; ++i)
				{
					if (m_Listeners[i] == null) continue;

					Transform local = m_Listeners[i];
					if (i == 0)
					{
						local.gameObject.SetActive(true);
						// Local, not world, reset, so the fallback listener sits on its parent.
						local.transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.identity);
					}
					else
					{
						local.gameObject.SetActive(false);
					}
				}
			}

			// Cleared after the pose copy, so changes made during this frame are picked up on the
			// next sync.
			m_IsDirty = false;
		}
	}
}
