/// <summary>
/// The text language: the one the player chose (EncryptedPlayerPrefs "Setting.language"), else the
/// device's. Setting it switches NGUI's language and sends CHANGE_LANGUAGE once its font is ready.
/// </summary>
public class LanguageControl : Singleton<LanguageControl>
{
	public string GetCurLanguage()
	{
		string code = EncryptedPlayerPrefs.GetString("Setting.language");
		return string.IsNullOrEmpty(code) ? UnityUtil.GetLanguageCode() : code;
	}

	public void SetCurLanguage(string _code)
	{
		G.FONT_LOAD_PROGRESS = 0f;
		Localization.language = _code;
		// The fonts are part of the build here, so the language's font is ready at once.
		G.FONT_LOAD_PROGRESS = 1f;
		G.DispatchEvent(EventCreator.ChangeLanguage());
	}
}
