/*
 * Abstract asset base for turning input binding IDs into sprites. It supplies a serializable
 * normal/pressed sprite pair and helpers that choose between the two sprites.
 */
using System;
using System.Runtime.CompilerServices;

using UnityEngine;

namespace Scaffold.InputUI
{
	public abstract class BaseInputIcons : ScriptableObject
	{
		[Serializable]
		protected struct Icon
		{
			public Sprite m_Normal;
			public Sprite m_Pressed;

			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public Sprite GetIcon(bool isPressed)
			{
				// A pressed request with no pressed sprite falls back to the normal sprite.
				return isPressed && m_Pressed != null ? m_Pressed : m_Normal;
			}
		}

		public abstract Sprite GetBindingIcon(string bindingID, bool isPressed);
		public abstract Sprite GetBindingOverlayIcon(string bindingID);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected Sprite? GetIcon(Icon icon, bool isPressed)
		{
			return icon.GetIcon(isPressed);
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected Sprite? GetIcon(Icon icon, Icon fallbackIcon, bool isPressed)
		{
			// The fallback icon is used whenever the primary has no normal sprite, even if the
			// primary has a pressed one.
			return icon.m_Normal == null ? fallbackIcon.GetIcon(isPressed) : icon.GetIcon(isPressed);
		}
	}
}
