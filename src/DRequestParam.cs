using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The form of an API call: its own fields, then the default fields (DRequestDefaultParam) when it
/// is sent. defaultParam holds the default fields, built again once marked dirty.
/// </summary>
public class DRequestParam : IEnumerable
{
	public static DRequestParam defaultParam = new DRequestParam();

	public WWWForm form = new WWWForm();
	public bool isDirty = true;

	private List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

	public void Add(string _key, object _value)
	{
		string value = _value == null ? string.Empty : _value.ToString();
		fields.Add(new KeyValuePair<string, string>(_key, value));
		form.AddField(_key, value);
	}

	/// <summary>
	/// This form with the default fields added; the default param gives a new form each time.
	/// </summary>
	public WWWForm ToForm()
	{
		WWWForm result = this == defaultParam ? new WWWForm() : form;
		foreach (KeyValuePair<string, string> field in defaultParam.GetDefaults())
			result.AddField(field.Key, field.Value);
		return result;
	}

	public void Reset()
	{
		fields.Clear();
		isDirty = true;
	}

	public IEnumerator GetEnumerator()
	{
		return fields.GetEnumerator();
	}

	private List<KeyValuePair<string, string>> GetDefaults()
	{
		if (isDirty)
		{
			fields.Clear();
			form = new WWWForm();
			Add("ad_id", DRequestDefaultParam.AD_ID);
			Add("os", DRequestDefaultParam.OS);
			Add("market", DRequestDefaultParam.MARKET);
			Add("country", DRequestDefaultParam.COUNTRY);
			Add("lang", DRequestDefaultParam.LANGUAGE);
			Add("currency", DRequestDefaultParam.CURRENCY);
			Add("tz_offset", DRequestDefaultParam.TZ_OFFSET);
			Add("tz_id", DRequestDefaultParam.TZ_ID);
			Add("pf_type", DRequestDefaultParam.PF_TYPE);
			Add("pf_id", DRequestDefaultParam.PF_ID);
			Add("pf_device_type", DRequestDefaultParam.PF_DEVICE_TYPE);
			Add("pf_device_id", DRequestDefaultParam.PF_DEVICE_ID);
			Add("pf_game_type", DRequestDefaultParam.PF_GAME_TYPE);
			Add("pf_game_id", DRequestDefaultParam.PF_GAME_ID);
			Add("pf_friend_type", DRequestDefaultParam.PF_FRIEND_TYPE);
			Add("pf_friend_id", DRequestDefaultParam.PF_FRIEND_ID);
			Add("user_type", DRequestDefaultParam.USER_TYPE);
			Add("device", DRequestDefaultParam.DEVICE);
			Add("token", DRequestDefaultParam.TOKEN);
			Add("nonce", DRequestDefaultParam.NONCE);
			isDirty = false;
		}
		return fields;
	}
}
