/*
 * Swaps the TextMeshPro font and material on this GameObject for the ones the localisation manager
 * maps from the original font, and resyncs on each language change. Start syncs once and then
 * subscribes. OnDestroy unsubscribes only if the service reference was resolved.
 */
using TMPro;
using UnityEngine;

namespace Scaffold.Localisation
{
	[AddComponentMenu("Scaffold/Localisation/Localised Font")]
	public class LocalisedFont : MonoBehaviour
	{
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

		// private methods --------------------------------------
		
		private void				LocalisationManager_LanguageChanged	(string languageCode)	{ Sync(); }

		private void				Sync								()
		{
			// Sanity check
			if (m_LocalisationManager.Ref == null) return;
			
			// Cache the original font and properties
			if (m_TMPTextComponent == null)
			{
				m_TMPTextComponent = GetComponent<TMP_Text>();
			}
			
			// The original font and material are captured only once, on the first sync that finds
			// a text component. Later language changes therefore map from the authored font, not
			// from a previously swapped one.
			if (m_TMPTextComponent != null && m_OriginalFont == null)
			{
				m_OriginalFont = m_TMPTextComponent.font;
				m_OriginalMaterial = m_TMPTextComponent.fontSharedMaterial;
			}
			
			// Sync the TMPro component
			if (m_TMPTextComponent != null && m_OriginalFont != null)
			{
				m_LocalisationManager.Ref.TryGetFont(null, m_OriginalFont, m_OriginalMaterial, out TMP_FontAsset fontAsset, out Material material);
				
				m_TMPTextComponent.font = fontAsset.Ref() ?? m_OriginalFont;
				m_TMPTextComponent.fontSharedMaterial = material.Ref() ?? m_OriginalMaterial;
			}
		}
		
		private void				Sync_Editor							()		{ Sync(); }
		
		// private fields ------------------------------------
		
		private ServiceRef<ILocalisationManager>	m_LocalisationManager;
		private TMP_Text							m_TMPTextComponent;
		private TMP_FontAsset						m_OriginalFont;
		private Material							m_OriginalMaterial;
	}
}
