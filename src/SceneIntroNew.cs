/*
 * Plays the first-run intro in stages: a pre-part shown for five seconds, a knock part, then a
 * cubie choice, before the same timed parts 02 to 04 and the save. EndPart00, BeginPart02Start and
 * the Sel_Cubie methods are public entry points. EndPart00 leads into part 01, where the five
 * cubies pop in on timers and the choice buttons appear. A first tap on a cubie marks it and plays
 * its sound. A second tap on the same cubie plays the confirm sound and turns on the fade widget,
 * and part 02 then begins through BeginPart02Start. Each later part also sets its own ambient
 * light.
 */
using UnityEngine;

/// <summary>
/// 게임 진입 후, 게임 처음 들어왔을 때 주는 튜토리얼 연출
/// </summary>
public class SceneIntroNew : SceneBase
{
	[SerializeField] private GameObject LabelKnock01;
	[SerializeField] private GameObject LabelKnock02;
	[SerializeField] private GameObject LabelKnock03;
	[SerializeField] private GameObject BtnKnock;
	[SerializeField] private GameObject WidPart00Pre;
	[SerializeField] private GameObject WidPart00;
	[SerializeField] private GameObject WidPart01;
	[SerializeField] private GameObject WidPart01_Buttons;
	[SerializeField] private GameObject WidPart01_FadeOut;
	[SerializeField] private GameObject WidPart02;
	[SerializeField] private GameObject WidPart03;
	[SerializeField] private GameObject WidPart04;
	
	[SerializeField] private GameObject AniPart00;
	[SerializeField] private GameObject AniPart01;
	[SerializeField] private GameObject AniPart02;
	[SerializeField] private GameObject AniPart03;
	[SerializeField] private GameObject AniPart04;
	
	/// <summary>
	/// Each array needs five entries, with index 0 to 4 standing for cubie numbers 1, 6, 16, 21 and
	/// 31.
	/// </summary>
	[SerializeField] private GameObject[] Ani01SelectMarks;
	[SerializeField] private GameObject[] Ani01Cubies;
	[SerializeField] private GameObject[] Ani02Cubies;
	[SerializeField] private GameObject[] Ani03Cubies;
	[SerializeField] private GameObject[] Ani04Cubies;

	/// <summary>
	/// Per-cubie sounds in that same index order, played on the marking tap. SndCubieSelect plays
	/// on the confirming tap.
	/// </summary>
	[SerializeField] private AudioSource[] SndCubies;
	[SerializeField] private AudioSource SndCubieSelect;
	
	[SerializeField] private float ani02delay = 2f;
	[SerializeField] private float ani03delay = 3f;
	[SerializeField] private float ani04delay = 4.2f;
	
	/// <summary>
	/// 0 means nothing is chosen yet. No cubie number is 0, so the first tap can only mark a cubie,
	/// never confirm one.
	/// </summary>
	private int cubieNum = 0;
	private readonly float SKIP_SPEED = 3.0f;
	
	void Awake()
	{
		sceneType = TYPE_SCENE.Intro;
		InitScene();
	}
	
	// Use this for initialization
	void Start ()
	{
		this.AniPart00.gameObject.SetActive(false);
		this.AniPart01.gameObject.SetActive(false);
		this.AniPart02.gameObject.SetActive(false);
		this.AniPart03.gameObject.SetActive(false);
		this.AniPart04.gameObject.SetActive(false);
		NGUITools.SetActive(this.WidPart00Pre, false);
		NGUITools.SetActive(this.WidPart00, false);
		NGUITools.SetActive(this.WidPart01, false);
		NGUITools.SetActive(this.WidPart02, false);
		NGUITools.SetActive(this.WidPart03, false);
		NGUITools.SetActive(this.WidPart04, false);
		
		RenderSettings.ambientLight = Color.black;
		this.BeginPart00Pre();
	}

	private void BeginPart00Pre()
	{
		NGUITools.SetActive(this.WidPart00Pre, true);
		// The pre-part stays on for 5 s of scaled time before part 00 starts.
		Invoke("BeginPart00", 5.0f);
	}
	
	private void BeginPart00()
	{
		NGUITools.SetActive(this.WidPart00Pre, false);
		this.AniPart00.gameObject.SetActive(true);
		NGUITools.SetActive(this.WidPart00, true);
		Invoke("Part00Ani01", 0.1f);
	}
	
	private void Part00Ani01()
	{
		NGUITools.SetActive(this.LabelKnock01, true);
	}
	
	private void Part00Ani02()
	{
		NGUITools.SetActive(this.LabelKnock02, true);
	}
	
	private void Part00Ani03()
	{
		NGUITools.SetActive(this.LabelKnock03, true);
	}

	/// <summary>
	/// Hides the knock button and starts part 01 one second later.
	/// </summary>
	public void EndPart00()
	{
		NGUITools.SetActive(this.BtnKnock, false);
		Invoke ("BeginPart01", 1f);
	}
	
	public void BeginPart01()
	{
		NGUITools.SetActive(this.WidPart00, false);
		this.AniPart01.gameObject.SetActive(true);
		NGUITools.SetActive(this.WidPart01, true);
		// Buttons, cubies and selection marks start hidden. Cubies then appear at 0.1, 1.5, 2.0,
		// 2.25 and 2.5 s, and the buttons at 2.5 s alongside the last cubie.
		NGUITools.SetActive(this.WidPart01_Buttons.gameObject, false);

		NGUITools.SetActive(this.Ani01Cubies[0].gameObject, false);
		NGUITools.SetActive(this.Ani01Cubies[1].gameObject, false);
		NGUITools.SetActive(this.Ani01Cubies[2].gameObject, false);
		NGUITools.SetActive(this.Ani01Cubies[3].gameObject, false);
		NGUITools.SetActive(this.Ani01Cubies[4].gameObject, false);
		ClearSelectMarks();
	
		Invoke("Part01Cubie01Show", 0.1f);
		Invoke("Part01Cubie02Show", 1.5f);
		Invoke("Part01Cubie03Show", 2.0f);
		Invoke("Part01Cubie04Show", 2.25f);
		Invoke("Part01Cubie05Show", 2.50f);
		Invoke("Part01CubieButtonShow", 2.50f);
	}

	public void Part01Cubie01Show()
	{
		NGUITools.SetActive(this.Ani01Cubies[0].gameObject, true);
	}
	
	public void Part01Cubie02Show()
	{
		NGUITools.SetActive(this.Ani01Cubies[1].gameObject, true);
	}
	
	public void Part01Cubie03Show()
	{
		NGUITools.SetActive(this.Ani01Cubies[2].gameObject, true);
	}
	
	public void Part01Cubie04Show()
	{
		NGUITools.SetActive(this.Ani01Cubies[3].gameObject, true);
	}
	
	public void Part01Cubie05Show()
	{
		NGUITools.SetActive(this.Ani01Cubies[4].gameObject, true);
	}

	public void Part01CubieButtonShow()
	{
		NGUITools.SetActive(this.WidPart01_Buttons.gameObject, true);
	}


	private void ClearSelectMarks()
	{
		NGUITools.SetActive(this.Ani01SelectMarks[0].gameObject, false);
		NGUITools.SetActive(this.Ani01SelectMarks[1].gameObject, false);
		NGUITools.SetActive(this.Ani01SelectMarks[2].gameObject, false);
		NGUITools.SetActive(this.Ani01SelectMarks[3].gameObject, false);
		NGUITools.SetActive(this.Ani01SelectMarks[4].gameObject, false);
	}

	/// <summary>
	/// Example: Sel_Cubie02 sets cubieNum to 6, shows mark 1 and plays SndCubies[1]. A second
	/// Sel_Cubie02 plays SndCubieSelect and enables the fade, leaving cubieNum at 6. A tap on
	/// another cubie in between just moves the mark.
	/// </summary>
	private void SetSelectCubie(int _selCubie)
	{
		// Each repeated confirming tap plays the select sound again and enables the fade again.
		if (cubieNum == _selCubie) {
			SndCubieSelect.Play();
			BeginPart02FadeIn();
			return;
		} else {
			cubieNum = _selCubie;
		}

		NGUITools.SetActive(this.Ani01SelectMarks[0].gameObject, _selCubie == 1);
		NGUITools.SetActive(this.Ani01SelectMarks[1].gameObject, _selCubie == 6);
		NGUITools.SetActive(this.Ani01SelectMarks[2].gameObject, _selCubie == 16);
		NGUITools.SetActive(this.Ani01SelectMarks[3].gameObject, _selCubie == 21);
		NGUITools.SetActive(this.Ani01SelectMarks[4].gameObject, _selCubie == 31);


		// 미리 소리 재생한다
		if (_selCubie == 1) SndCubies[0].Play();
		if (_selCubie == 6) SndCubies[1].Play();
		if (_selCubie == 16) SndCubies[2].Play();
		if (_selCubie == 21) SndCubies[3].Play();
		if (_selCubie == 31) SndCubies[4].Play();
	}

	public void Sel_Cubie01()
	{
		SetSelectCubie(1);
	}

	public void Sel_Cubie02()
	{
		SetSelectCubie(6);
	}

	public void Sel_Cubie03()
	{
		SetSelectCubie(16);
	}

	public void Sel_Cubie04()
	{
		SetSelectCubie(21);
	}

	public void Sel_Cubie05()
	{
		SetSelectCubie(31);
	}

	private void BeginPart02FadeIn()
	{
		// Only the fade widget is switched on here; part 02 begins when BeginPart02Start is
		// called.
		NGUITools.SetActive(this.WidPart01_FadeOut.gameObject, true);
	}
	
	public void BeginPart02Start()
	{
		BeginPart02();
	}
	
	private void BeginPart02()
	{
		// Each part sets its own equal-channel grey ambient: 0x83 here, 0x37 in part 03 and 0x6f
		// in part 04, after starting from black in Start.
		RenderSettings.ambientLight = ColorUtil.GetColor(0x83, 0x83, 0x83);
		
		NGUITools.SetActive(this.WidPart01, false);
		this.AniPart01.gameObject.SetActive(false);
		this.AniPart02.gameObject.SetActive(true);
		NGUITools.SetActive(this.WidPart02, true);
		
		//큐비 정보부터 세팅
		this.Ani02Cubies[0].gameObject.SetActive(this.cubieNum == 1);
		this.Ani02Cubies[1].gameObject.SetActive(this.cubieNum == 6);
		this.Ani02Cubies[2].gameObject.SetActive(this.cubieNum == 16);
		this.Ani02Cubies[3].gameObject.SetActive(this.cubieNum == 21);
		this.Ani02Cubies[4].gameObject.SetActive(this.cubieNum == 31);
		
		// ani02delay and ani03delay set how long parts 02 and 03 stay on, and ani04delay does the
		// same for part 04 before the end.
		Invoke("BeginPart03", this.ani02delay);
	}
	
	private void BeginPart03()
	{
		RenderSettings.ambientLight = ColorUtil.GetColor(0x37, 0x37, 0x37);
		
		NGUITools.SetActive(this.WidPart02, false);
		this.AniPart02.gameObject.SetActive(false);
		this.AniPart03.gameObject.SetActive(true);
		NGUITools.SetActive(this.WidPart03, true);
		
		//큐비 정보부터 세팅
		this.Ani03Cubies[0].gameObject.SetActive(this.cubieNum == 1);
		this.Ani03Cubies[1].gameObject.SetActive(this.cubieNum == 6);
		this.Ani03Cubies[2].gameObject.SetActive(this.cubieNum == 16);
		this.Ani03Cubies[3].gameObject.SetActive(this.cubieNum == 21);
		this.Ani03Cubies[4].gameObject.SetActive(this.cubieNum == 31);
		
		Invoke("BeginPart04", this.ani03delay);
	}
	
	private void BeginPart04()
	{
		RenderSettings.ambientLight = ColorUtil.GetColor(0x6f, 0x6f, 0x6f);
		
		NGUITools.SetActive(this.WidPart03, false);
		this.AniPart03.gameObject.SetActive(false);
		this.AniPart04.gameObject.SetActive(true);
		NGUITools.SetActive(this.WidPart04, true);
		
		//큐비 정보부터 세팅
		this.Ani04Cubies[0].gameObject.SetActive(this.cubieNum == 1);
		this.Ani04Cubies[1].gameObject.SetActive(this.cubieNum == 6);
		this.Ani04Cubies[2].gameObject.SetActive(this.cubieNum == 16);
		this.Ani04Cubies[3].gameObject.SetActive(this.cubieNum == 21);
		this.Ani04Cubies[4].gameObject.SetActive(this.cubieNum == 31);
		
		Invoke("EndIntro", this.ani04delay);
	}
	
	/// <summary>
	/// Stores the choice in G.TUTORIAL_CAR_PID and under PlayerPrefs key _TUT_CAR_, then loads the
	/// title scene.
	/// </summary>
	private void EndIntro()
	{
		G.TUTORIAL_CAR_PID = this.cubieNum;
		PlayerPrefs.SetString("_TUT_CAR_", G.TUTORIAL_CAR_PID.ToString());
		this.OnIntroEnd();
	}
	
	/// <summary>
	/// Resets timeScale so a held skip press does not outlast the scene.
	/// </summary>
	void OnDestroy()
	{
		Time.timeScale = 1.0f;
	}

	private void OnIntroEnd()
	{
		SceneChanger.ChangeToTitle();
	}

	/// <summary>
	/// Holding a press runs everything at SKIP_SPEED 3, Invoke delays included, so for example the
	/// 5 s pre-part lasts about 1.7 s.
	/// </summary>
	private void OnPress(bool _isDown)
	{
		if (_isDown) {
			Time.timeScale = SKIP_SPEED;
		} else {
			Time.timeScale =1.0f;
		}
	}
}
