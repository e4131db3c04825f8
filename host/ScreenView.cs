/*
 * The host's screen: prints the active UI as text, one line an object that carries a panel, a widget
 * or a button, indented under the last printed object above it.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Print puts a header with the active scene's name, then walks each root depth first; Walk
	/// skips any child whose own activeSelf is false, so a hidden object hides its whole subtree,
	/// and Describe decides for each object whether it gets a line.
	/// </summary>
	public static class ScreenView
	{
		public static void Print(TextWriter _output)
		{
			_output.WriteLine("== screen (" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ") ==");
			// A root that is inactive itself is skipped together with everything under it.
			foreach (GameObject root in EngineHost.RootObjects())
			{
				if (root.activeSelf)
				{
					Walk(root.transform, 0, _output);
				}
			}
			_output.WriteLine("== end ==");
		}

		private static void Walk(Transform _t, int _indent, TextWriter _output)
		{
			string line = Describe(_t.gameObject);
			// The indent grows only when this object printed a line. Under "UI Root" (printed at
			// 0), a bare "Anchor" prints nothing, so its child label prints at indent 1 (two
			// spaces), not 2.
			if (line != null)
			{
				_output.WriteLine(new string(' ', _indent * 2) + line);
				_indent++;
			}
			for (int i = 0; i < _t.childCount; i++)
			{
				Transform child = _t.GetChild(i);
				// activeSelf is enough here because every ancestor was already checked on the way
				// down.
				if (child.gameObject.activeSelf)
				{
					Walk(child, _indent, _output);
				}
			}
		}

		/// <summary>
		/// Returns null when the object has none of the listed components. Panel, label, sprite and
		/// texture count only while enabled; bar, input, toggle and button are listed whether
		/// enabled or not.
		/// </summary>
		private static string Describe(GameObject _go)
		{
			StringBuilder sb = new StringBuilder();
			if (_go.GetComponent<UIRoot>() != null) sb.Append(" root");
			UIPanel panel = _go.GetComponent<UIPanel>();
			if (panel != null && panel.enabled) sb.Append(" panel");
			UILabel label = _go.GetComponent<UILabel>();
			// Newlines are escaped so each object stays on one output line; a null text prints as
			// empty quotes.
			if (label != null && label.enabled) sb.Append(" label \"" + (label.text ?? string.Empty).Replace("\n", "\\n") + "\"");
			UISprite sprite = _go.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled) sb.Append(" sprite " + sprite.spriteName);
			UITexture texture = _go.GetComponent<UITexture>();
			if (texture != null && texture.enabled) sb.Append(" texture" + (texture.mainTexture != null ? " " + texture.mainTexture.name : string.Empty));
			UIProgressBar bar = _go.GetComponent<UIProgressBar>();
			if (bar != null) sb.Append(" bar " + bar.value.ToString("0.00"));
			UIInput input = _go.GetComponent<UIInput>();
			if (input != null) sb.Append(" input \"" + input.value + "\"");
			UIToggle toggle = _go.GetComponent<UIToggle>();
			if (toggle != null) sb.Append(toggle.value ? " toggle on" : " toggle off");
			UIButton button = _go.GetComponent<UIButton>();
			if (button != null) sb.Append(button.isEnabled ? " [button]" : " [button disabled]");
			// Each part starts with a space, so a button with a sprite gives "BtnOk: sprite btn_ok
			// [button]".
			return sb.Length == 0 ? null : _go.name + ":" + sb.ToString();
		}
	}
}
