using System;
using System.IO;

using UnityEngine;
using UnityEngine.InputSystem;

namespace Scaffold.Tools
{
	/// <summary>
	/// Captures the app to PNG when the assigned key is pressed (default F12).
	/// Hold Shift together with the key for supersized (2x per axis) screenshots.
	/// Output folder: Documents / Directory (this script's inspector value) / Application.productName.
	/// </summary>
	[AddComponentMenu("Scaffold/Tools/Runtime Screenshot Tool")]
	internal sealed class RuntimeScreenshotTool : MonoBehaviour
	{
		[SerializeField]
		private Key m_Key = Key.F12;

		[SerializeField]
		private string m_Directory = "Screenshots";

		private void LateUpdate()
		{
			var kb = Keyboard.current;

			if (kb == null)
			{
				return;
			}

			// LateUpdate reads the key after other scripts' updates this frame.
			if (kb[m_Key].wasPressedThisFrame)
			{
				bool supersize = kb.shiftKey.isPressed;

				// A superSize of 0 captures at the native resolution, and 2 doubles each axis.
				TakeScreenshot(supersize ? 2 : 0);
			}
		}

		private void TakeScreenshot(int superSize)
		{
			string productName = Application.productName;

			// Documents path should be consistent amongts all platforms
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), m_Directory, productName);
			// Names have one-second resolution, so two captures in the same second share a file
			// name.
			var file = DateTime.Now.ToString("yyMMdd-HHmmss") + ".png";

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			// The capture is written later in the frame, not when this call returns.
			ScreenCapture.CaptureScreenshot(Path.Combine(path, file), superSize);
		}
	}
}
