/*
 * Runs the title-screen download sequence and drives the progress bar and message while it runs.
 * LazyStart resets the shared G holders and fetches the notice popup. ProcData then decides what
 * is pending: game data and translations whose stored version differs from Constants, notice
 * images, and intro movies not embedded in the build. ProcDownload starts the first pending stage.
 * Each stage, on success or failure, clears its own pending marker and calls ProcDownload again,
 * so stages run one at a time in a fixed order, with the asset-bundle stage last before the panel
 * closes.
 */
using Fabric.Crashlytics;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class PanelUpdate : BasePanel
{
	public UILabel lblMessage;

	public UIProgressBar uiProgress;

	/// <summary>
	/// Selects which stages Update animates; the notice, movie and asset stages set the bar
	/// themselves.
	/// </summary>
	private TYPE_TITLE_LOADING loadingType;

	private DProgressPercent progressInfo;

	/// <summary>
	/// Written to UserStorage only when the data response arrives. After a request error, the
	/// stored version still differs, so the next start downloads again.
	/// </summary>
	private int dataVersion;

	/// <summary>
	/// Non-empty while game data is pending; ProcDownload_Data_End empties it so that ProcDownload
	/// moves on.
	/// </summary>
	private string dataUrl;

	private int l10nVersion;

	/// <summary>
	/// Serves only as the pending marker for translations; the zip path downloads from
	/// Constants.L10N_ZIP_URL instead.
	/// </summary>
	private string l10nUrl;

	private bool isCheckedPromotionData;

	private DProgressCount noticeDownloadInfo;

	private List<string> movieFilenames;

	private DProgressCount movieDownloadInfo;

	/// <summary>
	/// The number of common bundles to fetch, kept as a float so that progress division does not
	/// truncate.
	/// </summary>
	private float resourceTotal;

	protected override void InitPanel()
	{
		this.lblMessage.text = " ";
		this.uiProgress.value = 0f;
		base.InitPanel();
	}

	public override void LazyStart()
	{
		base.LazyStart();
		// The shared holders are replaced with new instances before any download starts.
		G.FRIENDS = new DFriend();
		G.MONEY = new DMoney();
		G.BATTERY = new DBattery();
		G.AD_TICKET = new DFreeAdTickets();
		G.BADGE = new DBadge();
		G.SPIN = new DSpin();
		G.EVENT = new DEventList();
		G.LOBBY_ADV = new DAdventureLobby();
		G.LOBBY_CRA = new DCrazyLobby();
		G.LOBBY_RAC = new DRaceLobby();
		G.VISIT = new DVisit();
		G.PRICE = new DPriceTable();
		this.ProcInit();
	}

	private void Update()
	{
		// Only these states use time-based progress; cur is set to the seconds elapsed since
		// progressInfo.time.
		if (this.loadingType == TYPE_TITLE_LOADING.checkFriends || this.loadingType == TYPE_TITLE_LOADING.checkData || this.loadingType == TYPE_TITLE_LOADING.downloadData)
		{
			if (!this.progressInfo.isComplete)
			{
				this.progressInfo.cur = Time.time - this.progressInfo.time;
				this.uiProgress.value = this.progressInfo.p;
			}
			else
			{
				this.uiProgress.value = 1f;
			}
		}
	}

	private void ProcInit()
	{
		// Downloads start only after the notice popup data has been fetched, because ProcData
		// sizes the notice stage from G.NOTICE.total.
		UDWManager.GetNoticePopup(new Action(this.ProcData));
	}

	private void ProcData()
	{
		this.loadingType = TYPE_TITLE_LOADING.checkData;
		this.progressInfo = new DProgressPercent(1f);
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 1, 3);
		this.uiProgress.value = 0f;
		// A null dataUrl or l10nUrl makes ProcDownload skip that stage, so a version equal to the
		// stored one keeps the local copy.
		if (Constants.DB_VERSION != UserStorage.Setting.dataVersion)
		{
			this.dataVersion = Constants.DB_VERSION;
			this.dataUrl = Constants.DB_URL;
		}
		if (Constants.L10N_VERSION != UserStorage.Setting.l10nVersion)
		{
			this.l10nVersion = Constants.L10N_VERSION;
			this.l10nUrl = Constants.L10N_URL;
		}
		this.noticeDownloadInfo = new DProgressCount(G.NOTICE.total);
		this.movieFilenames = new List<string>();
		if (!CDSettings.instance.introMovie.embeded)
		{
			this.movieFilenames.Add(CDSettings.instance.introMovie.filename);
		}
		if (!CDSettings.instance.cutSceneMovie.embeded)
		{
			this.movieFilenames.Add(CDSettings.instance.cutSceneMovie.filename);
		}
		this.movieDownloadInfo = new DProgressCount(this.movieFilenames.Count);
		// The check is synchronous, so it is marked complete at once.
		this.progressInfo.isComplete = true;
		this.ProcDownload();
	}

	private void ProcDownload()
	{
		// The order of these checks sets the stage order. Each stage's end handler clears the
		// condition tested here, so re-entering moves on to the next stage.
		if (!string.IsNullOrEmpty(this.dataUrl))
		{
			this.ProcDownload_Data();
		}
		else if (!string.IsNullOrEmpty(this.l10nUrl))
		{
			this.ProcDownload_L10N_ZIP();
		}
		else if (!this.isCheckedPromotionData)
		{
			this.ProcDownload_PromotionData();
		}
		else if (this.noticeDownloadInfo.hasNext)
		{
			this.ProcDownload_Notice();
		}
		else if (this.movieDownloadInfo.hasNext)
		{
			this.ProcDownload_Movie();
		}
		else
		{
			this.ProcDownload_AssetBundle();
		}
	}

	private void ProcDownload_Complete()
	{
		base.DestroyWithTween("OnEndProc_Loading_Complete");
	}

	private void ProcDownload_Data()
	{
		this.loadingType = TYPE_TITLE_LOADING.downloadData;
		this.progressInfo = new DProgressPercent(1f);
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 1, 3);
		this.uiProgress.value = 0f;
		RequestUtil.Byte(this.dataUrl, new Action<byte[]>(this.ProcDownload_Data_Complete), new Action<TYPE_ERROR_MSG>(this.ProcDownload_Data_Error), false);
	}

	private void ProcDownload_Data_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[INIT CORE] PanelUpdate:: {0}:: {1}", "ProcDownload_Data_Error", _type));
		this.ProcDownload_Data_End();
	}

	private void ProcDownload_Data_Complete(byte[] _response)
	{
		// The file written below is the one CheckDB in SceneBase connects to, so the current
		// connection is disposed before the file is overwritten.
		SingletonMB<SQLiteManager>.instance.Dispose();
		string text = Path.Combine(Application.persistentDataPath, "unit5");
		try
		{
			File.WriteAllBytes(text, _response);
			UserStorage.Setting.dataVersion = this.dataVersion;
		}
		catch (Exception ex)
		{
			// A failed write is reported and shown to the player, but the sequence carries on.
			Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
			PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5f);
		}
		this.ProcDownload_Data_End();
	}

	private void ProcDownload_Data_End()
	{
		this.progressInfo.isComplete = true;
		this.dataUrl = string.Empty;
		this.ProcDownload();
	}

	private void ProcDownload_L10N_ZIP()
	{
		this.loadingType = TYPE_TITLE_LOADING.downloadData;
		this.progressInfo = new DProgressPercent(1f);
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 2, 3);
		this.uiProgress.value = 0f;
		RequestUtil.Byte(Constants.L10N_ZIP_URL, new Action<byte[]>(this.ProcDownload_L10N_ZIP_Complete), new Action<TYPE_ERROR_MSG>(this.ProcDownload_L10N_ZIP_Error), false);
	}

	private void ProcDownload_L10N_ZIP_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[INIT CORE] PanelUpdate:: {0}:: {1}", "ProcDownload_L10N_ZIP_Error", _type));
		this.ProcDownload_L10N_End();
	}

	private void ProcDownload_L10N_ZIP_Complete(byte[] _response)
	{
		string text = string.Empty;
		using (MemoryStream memoryStream = new MemoryStream(_response))
		{
			ZipFile zipFile = null;
			try
			{
				// Every file entry is read through a 4096-byte buffer. Each entry overwrites text,
				// so only the last file entry in the archive is kept.
				byte[] array = new byte[4096];
				zipFile = new ZipFile(memoryStream);
				foreach (ZipEntry zipEntry in zipFile)
				{
					if (zipEntry.IsFile)
					{
						Stream inputStream = zipFile.GetInputStream(zipEntry);
						MemoryStream memoryStream2 = new MemoryStream();
						int count;
						while ((count = inputStream.Read(array, 0, array.Length)) > 0)
						{
							memoryStream2.Write(array, 0, count);
						}
						text = Encoding.UTF8.GetString(memoryStream2.ToArray());
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(string.Format("[INIT CORE] PanelUpdate:: {0}:: {1}", "ProcDownload_L10N_ZIP_Complete", ex.Message));
				text = string.Empty;
			}
			finally
			{
				if (zipFile != null)
				{
					// Setting IsStreamOwner makes Close also close the memory stream before the
					// using block disposes it.
					zipFile.IsStreamOwner = true;
					zipFile.Close();
				}
			}
		}
		// An empty result, from an unreadable archive or one with no file entries or only empty ones, skips saving
		// and leaves the stored version unchanged, so the next start tries again.
		if (!string.IsNullOrEmpty(text))
		{
			this.ProcDownload_L10N_Complete(Encoding.UTF8.GetBytes(text));
		}
		else
		{
			Debug.LogError(string.Format("[INIT CORE] PanelUpdate:: {0}:: {1}", "ProcDownload_L10N_ZIP_Complete", "unzip failed"));
			this.ProcDownload_L10N_End();
		}
	}

	private void ProcDownload_L10N()
	{
		this.loadingType = TYPE_TITLE_LOADING.downloadData;
		this.progressInfo = new DProgressPercent(1f);
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 2, 3);
		this.uiProgress.value = 0f;
		RequestUtil.Byte(this.l10nUrl, new Action<byte[]>(this.ProcDownload_L10N_Complete), new Action<TYPE_ERROR_MSG>(this.ProcDownload_L10N_Error), false);
	}

	private void ProcDownload_L10N_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[INIT CORE] PanelUpdate:: {0}:: {1}", "ProcDownload_L10N_Error", _type));
		this.ProcDownload_L10N_End();
	}

	private void ProcDownload_L10N_Complete(byte[] _response)
	{
		string text = Path.Combine(Application.persistentDataPath, "l10n");
		try
		{
			File.WriteAllBytes(text, _response);
			UserStorage.Setting.l10nVersion = this.l10nVersion;
		}
		catch (Exception ex)
		{
			Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
			PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5f);
		}
		// Pointing Localization at G.LoadLocalization and clearing localizationHasBeenSet makes
		// NGUI reload its strings on the next lookup, so it reads the file just written.
		Localization.loadFunction = new Localization.LoadFunction(G.LoadLocalization);
		Localization.localizationHasBeenSet = false;
		this.ProcDownload_L10N_End();
	}

	private void ProcDownload_L10N_End()
	{
		this.progressInfo.isComplete = true;
		this.l10nUrl = string.Empty;
		this.ProcDownload();
	}

	private void ProcDownload_PromotionData()
	{
		// The promotion URL is built from a localized template filled with the store's market id.
		string url = string.Format(Localization.Get("@LINK_PROMOTION"), StoreManager.marketId);
		this.loadingType = TYPE_TITLE_LOADING.downloadData;
		this.progressInfo = new DProgressPercent(1f);
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_2"), 3, 3);
		this.uiProgress.value = 0f;
		PromotionControl.FetchData(url, new Action<bool>(this.ProcDownload_PromotionData_Complete));
	}

	/// <summary>
	/// The success flag is ignored, so the promotion stage is attempted only once per run.
	/// </summary>
	private void ProcDownload_PromotionData_Complete(bool success)
	{
		this.isCheckedPromotionData = true;
		this.ProcDownload();
	}

	private void ProcDownload_Notice()
	{
		this.loadingType = TYPE_TITLE_LOADING.downloadNotice;
		// The label shows a one-based position while the bar shows the completed fraction.
		// Example: with curr 0 of 4, the label reads 1 of 4 and the bar reads 0/4.
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_3"), this.noticeDownloadInfo.curr + 1, this.noticeDownloadInfo.total);
		this.uiProgress.value = (float)this.noticeDownloadInfo.curr / (float)this.noticeDownloadInfo.total;
		DNotice dNotice = G.NOTICE.infos[this.noticeDownloadInfo.curr];
		// Notices with no image, or whose image is already on disk, are skipped without waiting by
		// advancing and re-entering ProcDownload.
		if (!dNotice.hasImg || dNotice.isDownloaded)
		{
			this.noticeDownloadInfo.curr++;
			this.ProcDownload();
		}
		else
		{
			RequestUtil.Byte(dNotice.imgUrl, new Action<byte[]>(this.ProcDownload_Notice_Complete), new Action<TYPE_ERROR_MSG>(this.ProcDownload_Notice_Error), false);
		}
	}

	private void ProcDownload_Notice_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[INIT CORE] PanelUpdate:: {0}:: {1}", "ProcDownload_Notice_Error", _type));
		this.ProcDownload_Notice_End();
	}

	private void ProcDownload_Notice_Complete(byte[] _response)
	{
		// curr advances only in ProcDownload_Notice_End, so it still points at the notice whose
		// image just arrived.
		DNotice dNotice = G.NOTICE.infos[this.noticeDownloadInfo.curr];
		try
		{
			File.WriteAllBytes(dNotice.downloadPath, _response);
		}
		catch (Exception ex)
		{
			Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
			PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5f);
		}
		this.ProcDownload_Notice_End();
	}

	private void ProcDownload_Notice_End()
	{
		this.noticeDownloadInfo.curr++;
		this.uiProgress.value = (float)this.noticeDownloadInfo.curr / (float)this.noticeDownloadInfo.total;
		this.ProcDownload();
	}

	private void ProcDownload_Movie()
	{
		this.loadingType = TYPE_TITLE_LOADING.downloadAsset;
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_5"), this.movieDownloadInfo.curr + 1, this.movieDownloadInfo.total);
		this.uiProgress.value = (float)this.movieDownloadInfo.curr / (float)this.movieDownloadInfo.total;
		string text = this.movieFilenames[this.movieDownloadInfo.curr];
		// Movies are fetched from the intro folder of the CDN host and saved under
		// persistentDataPath with the same filename.
		string url = G.CDN_HOST + "intro/" + text;
		RequestUtil.Byte(url, new Action<byte[]>(this.ProcDownload_Movie_Complete), new Action<TYPE_ERROR_MSG>(this.ProcDownload_Movie_Error), false);
	}

	private void ProcDownload_Movie_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[INIT CORE] PanelUpdate:: {0}:: {1}", "ProcDownload_Movie_Error", _type));
		this.ProcDownload_Movie_End();
	}

	private void ProcDownload_Movie_Complete(byte[] _response)
	{
		string filename = this.movieFilenames[this.movieDownloadInfo.curr];
		string path = Path.Combine(Application.persistentDataPath, filename);
		try
		{
			File.WriteAllBytes(path, _response);
		}
		catch (Exception ex)
		{
			Crashlytics.RecordCustomException(ex.GetType().Name, ex.Message, ex.StackTrace);
			PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5f);
		}
		this.ProcDownload_Movie_End();
	}

	private void ProcDownload_Movie_End()
	{
		this.movieDownloadInfo.curr++;
		this.uiProgress.value = (float)this.movieDownloadInfo.curr / (float)this.movieDownloadInfo.total;
		this.ProcDownload();
	}

	public void ProcDownload_AssetBundle()
	{
		this.loadingType = TYPE_TITLE_LOADING.downloadAsset;
		// DownloadCommonBundles returns how many bundles it will fetch; zero means none are
		// needed, so the sequence finishes at once.
		this.resourceTotal = (float)SingletonMB<AssetBundleManager>.instance.DownloadCommonBundles(new Action<int>(this.ProcDownload_AssetBundle_Progress), new Action<bool>(this.ProcDownload_AssetBundle_Complete));
		if (this.resourceTotal > 0f)
		{
			this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_5"), 0, this.resourceTotal);
			this.uiProgress.value = 0f;
		}
		else
		{
			this.ProcDownload_AssetBundle_Complete(true);
		}
	}

	public void ProcDownload_AssetBundle_Progress(int _current)
	{
		this.lblMessage.text = string.Format(Localization.Get("@UI_DYN_INIT_5"), _current, this.resourceTotal);
		// Example: bundle 3 of 12 sets the bar to 0.25.
		this.uiProgress.value = (float)_current / this.resourceTotal;
	}

	public void ProcDownload_AssetBundle_Complete(bool _success)
	{
		// The panel closes whether or not the bundles succeeded.
		this.ProcDownload_Complete();
	}
}
