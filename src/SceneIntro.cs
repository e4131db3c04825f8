/*
 * Plays the first-run intro as a chain of parts 00 to 04, each turned on by enabling its AniPart
 * animation root and WidPart widget while the previous pair is switched off. Part 00 reveals three
 * knock labels on timers. BeginPart01 and the five Sel_Cubie methods are public entry points. The
 * chosen cubie number picks which element of each cubie array shows in parts 02 to 04. Those parts
 * follow each other by Invoke delays, after which the choice is saved and the title scene loads.
 */
using UnityEngine;

/// <summary>
/// 게임 진입 후, 게임 처음 들어왔을 때 주는 튜토리얼 연출
/// </summary>
public class SceneIntro : SceneBase
{
	public GameObject LabelKnock01;
	public GameObject LabelKnock02;
	public GameObject LabelKnock03;
	public GameObject WidPart00;
	public GameObject WidPart01;
	public GameObject WidPart02;
	public GameObject WidPart03;
	public GameObject WidPart04;
	
	public GameObject AniPart00;
	public GameObject AniPart01;
	public GameObject AniPart02;
	public GameObject AniPart03;
	public GameObject AniPart04;
	
	/// <summary>
	/// ani02delay to ani04delay are how long parts 02, 03 and 04 stay on before the next step. They
	/// run on scaled time.
	/// </summary>
	public float ani01delay = 0.0f;
	public float ani02delay = 2f;
	public float ani03delay = 3f;
	public float ani04delay = 4.2f;
	
	/// <summary>
	/// Each array needs five entries, where index 0 to 4 matches cubie numbers 1, 6, 16, 21 and 31.
	/// </summary>
	public GameObject[] Ani02Cubies;
	public GameObject[] Ani03Cubies;
	public GameObject[] Ani04Cubies;
	
	/// <summary>
	/// Chosen cubie, set by the Sel_Cubie methods to one of 1, 6, 16, 21 or 31; it starts at 1.
	/// </summary>
	private int cubieNum = 1;
	private readonly float SKIP_SPEED = 3.0f;
	
	void Awake()
	{
		sceneType = TYPE_SCENE.Intro;
		InitScene();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Everything is hidden first, so only part 00 is on once BeginPart00 runs.
		this.AniPart00.gameObject.SetActive(false);
		this.AniPart01.gameObject.SetActive(false);
		this.AniPart02.gameObject.SetActive(false);
		this.AniPart03.gameObject.SetActive(false);
		this.AniPart04.gameObject.SetActive(false);
		
		NGUITools.SetActive(this.WidPart00, false);
		NGUITools.SetActive(this.WidPart01, false);
		NGUITools.SetActive(this.WidPart02, false);
		NGUITools.SetActive(this.WidPart03, false);
		NGUITools.SetActive(this.WidPart04, false);
		
		RenderSettings.ambientLight = Color.black;
		this.BeginPart00();
	}
	
	private void BeginPart00()
	{
		this.AniPart00.gameObject.SetActive(true);
		NGUITools.SetActive(this.WidPart00, true);
		// The knock labels appear 0.1, 1.2 and 2.4 s after part 00 begins, scaled by
		// Time.timeScale.
		Invoke("Part00Ani01", 0.1f);
		Invoke("Part00Ani02", 1.2f);
		Invoke("Part00Ani03", 2.4f);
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
	
	public void BeginPart01()
	{
		NGUITools.SetActive(this.WidPart00, false);
		this.AniPart01.gameObject.SetActive(true);
		NGUITools.SetActive(this.WidPart01, true);
	}

	public void Sel_Cubie01()
	{
		this.cubieNum = 1;
		this.BeginPart02();
	}

	public void Sel_Cubie02()
	{
		this.cubieNum = 6;
		this.BeginPart02();
	}

	public void Sel_Cubie03()
	{
		this.cubieNum = 16;
		this.BeginPart02();
	}

	public void Sel_Cubie04()
	{
		this.cubieNum = 21;
		this.BeginPart02();
	}

	public void Sel_Cubie05()
	{
		this.cubieNum = 31;
		this.BeginPart02();
	}
	
	private void BeginPart02()
	{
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
		
		// Part 03 follows after ani02delay, just as part 04 and the end follow ani03delay and
		// ani04delay.
		Invoke("BeginPart03", this.ani02delay);
	}
	
	private void BeginPart03()
	{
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
	
	private void EndIntro()
	{
		G.TUTORIAL_CAR_PID = this.cubieNum;
		// The choice goes to G.TUTORIAL_CAR_PID and is stored as a string under PlayerPrefs key
		// _TUT_CAR_ before the title scene loads.
		PlayerPrefs.SetString("_TUT_CAR_", G.TUTORIAL_CAR_PID.ToString());
		this.OnIntroEnd();
	}
	
	/// <summary>
	/// Restores normal speed, so a press still held when the scene goes does not carry the faster
	/// timeScale on.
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
	/// While NGUI reports this object pressed, time runs at SKIP_SPEED 3, which speeds up both
	/// animations and pending Invoke timers. For example, ani04delay 4.2 s becomes 1.4 s.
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
