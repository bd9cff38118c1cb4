/*
 * Activates the GameObject for the current language and deactivates the other listed objects. The
 * chosen object is the first entry whose language equals the manager's LanguageId, or the default
 * object when none match. It syncs on Start and again on each language change.
 */
using System;
using UnityEngine;

namespace Scaffold.Localisation
{
	[AddComponentMenu("Scaffold/Localisation/Localised Game Object")]
	public class LocalisedGameObject : MonoBehaviour
	{
		// types -------------------------------------------

		[Serializable] private struct ObjectInfo
		{
			public	GameObject			m_Object;
			public	string				m_Language;
		}
		
		// protected methods ------------------------------------

		protected	void	Start					()
		{
			Sync();
			
			if (m_LocalisationManager.Ref != null)
			{
				m_LocalisationManager.Ref.LanguageChanged += LocalisationManager_LanguageChanged;
			}
		}

		protected	void	OnDestroy				()
		{
			if (m_LocalisationManager.HasRef == true)
			{
				m_LocalisationManager.Ref.LanguageChanged -= LocalisationManager_LanguageChanged;
			}
		}

		// private operations ------------------------------------
		
		private void				LocalisationManager_LanguageChanged	(string languageCode)	{ Sync(); }

		private void				Sync								()
		{
			// Sanity check
			if (m_LocalisationManager.Ref == null) return;
			
			// Find the current language
			string languageCode = m_LocalisationManager.Ref.LanguageId;
			
			// Find the matching object 
			GameObject targetObject = m_DefaultObject;
            
			// Matching is exact string equality and stops at the first hit, so when several
			// entries share a language the earliest wins. With no match, targetObject stays the
			// default.
			foreach (ObjectInfo objectInfo in m_LocalisedObjects)
			{
				if (objectInfo.m_Language == languageCode)
				{
					targetObject = objectInfo.m_Object;
					break;
				}
			}
			
			// Update object states
			m_DefaultObject.Ref()?.SetActive(targetObject == m_DefaultObject);

			// Every listed object other than the target is deactivated. The target itself is set
			// active here and again below.
			foreach (ObjectInfo objectInfo in m_LocalisedObjects)
			{
				objectInfo.m_Object.Ref()?.SetActive(objectInfo.m_Object == targetObject);
			}

			targetObject.Ref()?.SetActive(true);
		}
		
		private void				Sync_Editor							()		{ Sync(); }
		
		// Object references
		[SerializeField] private	GameObject					m_DefaultObject			= null;
		[SerializeField] private	ObjectInfo[]				m_LocalisedObjects		= new ObjectInfo[] { };

		// private fields ------------------------------------
		
		private ServiceRef<ILocalisationManager>	m_LocalisationManager;
	}
}
