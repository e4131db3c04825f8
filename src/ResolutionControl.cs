/*
 * Sets the screen resolution according to the saved game quality while keeping the device's
 * original aspect ratio. Awake records the starting screen size, and Init subscribes to
 * quality-change events. Each change covers the screen with a black block popup, applies the new
 * size, and lifts the block after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class ResolutionControl : SingletonMB<ResolutionControl>
{
	private int originWidth;
	private int originHeight;

	private readonly int WQHD_WIDTH = 2560;
	private readonly int FULL_HD_WIDTH = 1920;
	private readonly int HD_WIDTH = 1280;

	public ResolutionControl() { }

	public void Init()
	{
		AddListeners();
	}

	public void SetResolutionByQuality(System.Action _onEnd)
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.black);

		// High and normal quality both keep the device width, except that screens 2560 or wider
		// drop to 1920. Any other quality drops screens 1920 or wider to 1280 and leaves narrower
		// screens unchanged.
		if (UserStorage.Setting.gameQuality.IsSame(UserStorage.QUALITY_HIGH))
		{
			SetResolution_Device();
		}
		else if (UserStorage.Setting.gameQuality.IsSame(UserStorage.QUALITY_NORMAL))
		{
			SetResolution_Device();
		}
		else
		{
			SetResolution_OneLowThanDevice();
		}

		StartCoroutine(
			DoAfterDelay(0.2f,
				() => {
					PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.black);
					_onEnd();
				}
			)
		);
	}
	// SetResolutionByQuality.

	public bool IsWQHD()
	{
		return WQHD_WIDTH <= originWidth;
	}

	private void Awake()
	{
		// These values are captured once, before any SetResolution call. Every later target is
		// therefore computed from the device's original size, and repeated quality changes don't
		// compound.
		originWidth = Screen.width;
		originHeight = Screen.height;
	}

	private void AddListeners()
	{
		G.ED.AddEventListener(CubieEventType.CHANGE_GAME_QUALITY, OnChangeGameQuality);
	}

	private bool IsFullHD()
	{
		// This is true for original widths from 1920 up to, but not including, 2560.
		return !IsWQHD() && !(FULL_HD_WIDTH > originWidth);
	}

	private void SetResolution_Device()
	{
		if (IsWQHD())
		{
			SetResolution(FULL_HD_WIDTH);
		}
		else
		{
			SetResolution(originWidth);
		}
	}

	private void SetResolution_OneLowThanDevice()
	{
		if (IsWQHD() || IsFullHD())
		{
			SetResolution(HD_WIDTH);
		}
	}

	private void SetResolution(int _targetWidth)
	{
		// Height keeps the original aspect ratio, and multiplying before dividing preserves
		// integer precision. For a 2560x1440 screen, width 1920 gives 1920*1440/2560 = 1080, and
		// width 1280 gives 720.
		int targetHeight = _targetWidth * originHeight / originWidth;
		Screen.SetResolution(_targetWidth, targetHeight, true);
	}
	// SetResolution.

	private IEnumerator DoAfterDelay(float _delay, System.Action _do)
	{
		yield return new WaitForSeconds(_delay);

		_do();
	}

	private void OnChangeGameQuality(EUIEvent _e)
	{
		SetResolutionByQuality(() => { });
	}
}
