using UnityEngine;
using System;
using System.Collections;
using System.IO;



/// <summary>
/// 이벤트 화면 UI
/// </summary>
public class PanelWebViewBase : BasePanel {
	// Field:	필드
	// WebView 배경 이미지
	[SerializeField]	private UIWidget sprTopBar;

	// 닫기(x) 버튼
	[SerializeField]	private UIButton btnClose;

	// 뒤로 버튼
	[SerializeField]	private UIButton btnBack;

	// 홈 버튼
	[SerializeField]	private UIWidget sprIcon;

	// 웹 페이지 주소
	protected string url;

	// WebView 화면
	protected WebViewObject webview;

	// 닫는 중
	protected bool waitClosing;

	// State:	Property
	public static bool isOpened { get; protected set; }

	public static PanelWebViewBase instance { get; protected set; }

	// Init:	초기화 :: constructor --------------------------------
	public override void Close() {
		if(waitClosing) { return; }
		waitClosing = true;
		DestroyWithoutTween();
	}

	/// <summary>
	/// 팝업 초기화
	/// </summary>
	protected override void InitPanel() {
		autoStartTween = false;

		// 여러 개 나타나는 것 방지
		isOpened = true;
		instance = this;

		base.InitPanel();
	}

	public virtual void Init( string _url, bool _useBackButton = false ) {
		btnBack.gameObject.SetActive(_useBackButton);
		sprIcon.gameObject.SetActive(!_useBackButton);

		StartTweenDelay(
			delegate {
				url = _url;

				// 버튼
				EventDelegate.Set(btnClose.onClick, OnClick_Close);

				if(_useBackButton) {
					EventDelegate.Set(btnBack.onClick, OnClick_Back);
				}
			}
		);
	}

	// 팝업이 Show 되는 순간 호출
	public override void LazyStart() {
		base.LazyStart();

		// 웹뷰 실행
		DoAfterTweenCompleted(
			delegate {
				CreateWebView(url);
			}
		);
	}

	// 팝업이 Hide 되는 순간 호출
	public override void LazyDestroy() {
		if(webview == null) {
			base.LazyDestroy();
		} else {
			StartCoroutine(LazyDestroy_());
		}
	}

	/// <summary>
	/// LazyDestroy the _.
	/// </summary>
	IEnumerator LazyDestroy_() {
		yield return new WaitForEndOfFrame();

		// 웹뷰를 숨김
		webview.SetVisibility(false);

		// 웹뷰를 파기
		Destroy(webview.gameObject);
		webview = null;

		// 웹뷰 이벤트가 창 파괴보다 늦게 호출되는 것을 방지
		isOpened = false;
		instance = null;

		base.LazyDestroy();
	}

	private void OnDestroy() {
		if(isOpened) {
			isOpened = false;
			instance = null;
		}
	}

	// 웹뷰 생성
	protected void CreateWebView( string _url ) {
		StartCoroutine("CreateWebView_", _url);
	}

	/// <summary>
	/// Creates the web view.
	/// </summary>
	private IEnumerator CreateWebView_(string _url) {
		// 웹뷰 생성
		webview = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();

		// 웹뷰 초기화
		webview.Init(
			_message => {
				if(_message == "ON_BACK") {
					waitClosing = true;
					DestroyWithTween();
				} else if(_message == "CLOSE_WEBVIEW") {
					waitClosing = true;
					DestroyWithTween();
				}
			},
			false,
			"Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
			_message => {},
			_message => {},
			true
		);

		// 웹뷰 화면 위치, 웹뷰 표출
		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(sprTopBar.transform);
		Vector3 screenPos = sprTopBar.anchorCamera.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.max.y, 0));
		int marginY = Mathf.RoundToInt(Screen.height - screenPos.y);
		webview.SetMargins(0, marginY, 0, 0);
		webview.SetVisibility(true);

		// 지정된 웹 페이지를 불러들입니다.
		if(_url.StartsWith("http")) {
			webview.LoadURL(_url);
		} else {
			string[] exts = new []{".jpg", ".html"};

			foreach(string ext in exts) {
				var url = _url.Replace(".html", ext);
				var src = Path.Combine(Application.streamingAssetsPath, url);
				var dst = Path.Combine(Application.persistentDataPath, url);

				byte[] result = null;
				if(src.Contains("://")) {
					var www = new WWW(src);
					yield return www;
					result = www.bytes;
				} else {
					result = File.ReadAllBytes(src);
				}

				File.WriteAllBytes(dst, result);

				if(ext == ".html") {
					webview.LoadURL("file://" + dst.Replace(" ", "%20"));
					break;
				}
			}
		}
	}

	// _Action:	Action function
	/// <summary>
	/// 뒤로 버튼 눌렀을 때
	/// </summary>
	public void OnClick_Back() {
		if(webview.CanGoBack()) {
			webview.GoBack();
		} else {
			Close();
		}
	}

	/// <summary>
	/// 닫기(x) 버튼 눌렀을 때
	/// </summary>
	public void OnClick_Close() {
		Close();
	}
}
