/*
 * Holds one cross-promotion entry for another app, filled from a dictionary that uses
 * single-letter keys.
 */
using System.Collections.Generic;

public class PromotionInfo
{
	public string appId;
	public string appScheme;
	public string appName;
	public string appDesc;
	public string appLink;
	public string imgThumb;
	public string imgBanner;
	public string imgPopup;
	public PromotionReward reward;
	public string extra;

	public PromotionInfo() { }

	public PromotionInfo(Dictionary<string, object> data)
	{
		Update(data);
	}

	public void Update(Dictionary<string, object> data)
	{
		// Update overwrites every field. A key missing from data becomes an empty string, or 0 for
		// reward, which clears any value set by an earlier Update.
		appId = (data.Has("i")) ? data["i"].ToString() : string.Empty;
		appScheme = (data.Has("s")) ? data["s"].ToString() : string.Empty;
		appName = (data.Has("n")) ? data["n"].ToString() : string.Empty;
		appDesc = (data.Has("d")) ? data["d"].ToString() : string.Empty;
		appLink = (data.Has("l")) ? data["l"].ToString() : string.Empty;
		imgThumb = (data.Has("t")) ? data["t"].ToString() : string.Empty;
		imgBanner = (data.Has("b")) ? data["b"].ToString() : string.Empty;
		imgPopup = (data.Has("p")) ? data["p"].ToString() : string.Empty;
		// The reward value goes through ToString and int.Parse, so a non-integer value throws
		// FormatException. The resulting int is cast to PromotionReward without a range check.
		reward = (PromotionReward)((data.Has("r")) ? int.Parse(data["r"].ToString()) : 0);
		extra = (data.Has("e")) ? data["e"].ToString() : string.Empty;
	}
}
