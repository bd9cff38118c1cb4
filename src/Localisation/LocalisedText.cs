/*
 * Fills a legacy UI Text or a TextMeshPro component on this GameObject with the localisation
 * manager's text for m_ID. Tag strings are replaced first, then an optional callback processes the
 * text. SetText (only when the id changes), SetTag and ClearTags each resync, and
 * BeginSync/EndSync batch several changes into one sync. On TextMeshPro it also swaps the font and
 * material mapped from the original font. It syncs on Start and on each language change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UText = UnityEngine.UI.Text;

namespace Scaffold.Localisation
{
	[AddComponentMenu("Scaffold/Localisation/Localised Text")]
	public class LocalisedText : MonoBehaviour
	{
		// properties ----------------------------------------
		
		public		string								ID							=> m_ID;
		/// <summary>
		/// Reads back whichever component was cached, legacy Text first. It stays null until a sync
		/// has found a component.
		/// </summary>
		public		string								Text						=> (m_TextComponent != null) ? m_TextComponent.text : ((m_TMPTextComponent != null) ? m_TMPTextComponent.text : null);
		public		UText								TextComponent				=> m_TextComponent;
		public		TMP_Text							TMPTextComponent			=> m_TMPTextComponent;

		public		Func<string, string>				ProcessTextCallback		{ get => m_ProcessTextCallback; set => m_ProcessTextCallback = value; }
		
		// public methods ------------------------------------

		public		void		BeginSync				()
		{
			// While this is set, Sync returns at once, so the setters only store their values
			// until EndSync runs a single sync.
			m_IsSyncing = true;
		}
		
		public		void		EndSync					()
		{
			m_IsSyncing = false;
			Sync();
		}

		public		void		SetText					(string textID)
		{
			if (m_ID != textID)
			{
				m_ID = textID;
				Sync();
			}
		}
		
		public		void		ClearTags				()
		{
			m_Tags?.Clear();
			Sync();
		}
		
		public		void		SetTag					(string id, string value)
		{
			// Blank tag names are ignored. The dictionary is created on first use, and setting an
			// existing id overwrites its value.
			if (string.IsNullOrWhiteSpace(id)) return;
			
			m_Tags ??= new Dictionary<string, string>();
			m_Tags[id] = value;
			Sync();
		}

		// protected methods ------------------------------------

		protected	void		Start					()
		{
			Sync();
			
			if (m_LocalisationManager.Ref != null)
			{
				m_LocalisationManager.Ref.LanguageChanged += LocalisationManager_LanguageChanged;
			}
		}

		protected	void		OnDestroy				()
		{
			if (m_LocalisationManager.HasRef == true)
			{
				m_LocalisationManager.Ref.LanguageChanged -= LocalisationManager_LanguageChanged;
			}
		}

		// private methods -----------------------------------
		
		private void LocalisationManager_LanguageChanged(string languageCode) { Sync(); }

		private void Sync()
		{
			if (m_IsSyncing == true) return;
			
			// Sanity check
			if (m_LocalisationManager.Ref == null) return;

			// Process ID
			string text;
			if (string.IsNullOrWhiteSpace(m_ID))
			{
				text = string.Empty;
			}
			else
			{
				if (m_LocalisationManager.Ref.TryGetText(m_ID, out string originalText))
				{
					text = originalText;

					// Process tags
					if (m_Tags?.Any() == true)
					{
						foreach ((string tag, string value) in m_Tags)
						{
							// Tags are plain substring replacements applied one after another. For
							// example, key {n} with value 3 turns 'Level {n}' into 'Level 3', and
							// a value containing another key may be replaced again.
							text = text.Replace(tag, value);
						}
					}
				}
				else
				{
					// A missing entry shows the raw id, and tags are not applied to it.
					text = m_ID;
				}
			}
			
			// Run the text through the callback
			if (m_ProcessTextCallback != null)
			{
				text = m_ProcessTextCallback(text);
			}

			// Cache the text components
			if (m_TextComponent == null && m_TMPTextComponent == null)
			{
				// Components are looked up only while neither is cached; after that the cached
				// ones are reused.
				m_TextComponent = GetComponent<UText>();
				m_TMPTextComponent = GetComponent<TMP_Text>();
			}
			
			// Cache the original font and properties
			if (m_TMPTextComponent != null && m_OriginalFont == null)
			{
				// Captured once, so later syncs map from the authored font rather than from a
				// swapped one.
				m_OriginalFont = m_TMPTextComponent.font;
				m_OriginalMaterial = m_TMPTextComponent.fontSharedMaterial;
			}
			
			// Set the new text
			if (m_TextComponent != null)
			{
				m_TextComponent.text = text;
			}
			
			if (m_TMPTextComponent != null)
			{
				if (m_OriginalFont != null)
				{
					m_LocalisationManager.Ref.TryGetFont(null, m_OriginalFont, m_OriginalMaterial, out TMP_FontAsset fontAsset, out Material material);
					
					m_TMPTextComponent.font = fontAsset.Ref() ?? m_OriginalFont;
					m_TMPTextComponent.fontSharedMaterial = material.Ref() ?? m_OriginalMaterial;
				}
				
				m_TMPTextComponent.text = text;
			}
		}

		private void Sync_Editor() { Sync(); }

		// private fields ------------------------------------

		[SerializeField] private		string							m_ID;

		private		ServiceRef<ILocalisationManager>					m_LocalisationManager;
		private		UText												m_TextComponent;
		private		TMP_Text											m_TMPTextComponent;
		private		Func<string, string>								m_ProcessTextCallback;
		private		TMP_FontAsset										m_OriginalFont;
		private		Material											m_OriginalMaterial;
		private		Dictionary<string, string>							m_Tags;
		private		bool												m_IsSyncing;
	}
}
