/*
 * Runs the app's main screen. Start splits the screen width between the translation panel and a
 * blank area by aspect ratio, and shows either the login buttons or a welcome line with the user's
 * mobile number. Once the cache system is ready, it shows the combined cache size and opens a
 * guide mask if the app version is newer than the stored one. Start subscribes to scene-change and
 * login events, and OnDisable removes both handlers. Menu handlers slide the left menu away before
 * loading another scene. _isShowing lets ShowMenu and HideMenu start a tween only when the state
 * actually changes.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Globalization;

public class MainManager : MonoBehaviour {

	public GameObject loading;
	
	public RectTransform _leftMenu;
	public RectTransform _translatePanel;
	public RectTransform _blankArea;
	
	public GameObject _loginButton1;
	public GameObject _loginButton2;
	public GameObject _loginedArea;

	public GameObject _tipMask;

	private float screenWidth;
	private float screenHeight;
	
	IEnumerator Start () {
		loading.SetActive(false);

		SceneManager.activeSceneChanged += OnSceneActived;
		UserCenter.OnUserLogin += this.OnUserLogin;

		// 设置翻译栏尺寸以及空白区域
		screenWidth = Screen.width;
		screenHeight = Screen.height;

		// A height-to-width ratio below 1.4 gives a 40% panel, and taller screens get 60%. For
		// example, 1080x1920 gives about 1.78, so that screen gets 60%. The blank area's left edge
		// matches the panel's right edge, so together they fill the width.
		if (screenHeight / screenWidth < 1.4) {
			_translatePanel.anchorMax = new Vector2(0.4f, 1.0f);
			_blankArea.anchorMin = new Vector2(0.4f, 0f);
		} else {
			_translatePanel.anchorMax = new Vector2(0.6f, 1.0f);
			_blankArea.anchorMin = new Vector2(0.6f, 0f);
		}
	
		if (UserCenter.IsLogined) {
			_loginButton1.SetActive(false);
			_loginButton2.SetActive(false);
			_loginedArea.SetActive(true);

			_loginedArea.transform.Find("Login Info").GetComponent<Text>().text = "欢迎回来\n" + UserCenter.UserMobile;
		} else {
			_loginButton1.SetActive(true);
			_loginButton2.SetActive(true);
			_loginedArea.SetActive(false);
		}

		Text cacheInfo = GameObject.Find("Cache Info").GetComponent<Text>();
		
		while(!Caching.ready) yield return null;
		// Adds the asset bundle cache to the image disk cache and divides by 1048576. For example,
		// 5242880 bytes shows as "5.00M".
		cacheInfo.text = ((Caching.defaultCache.spaceOccupied + Singleton<SDImageCache>.instance.DiskCacheSize()) / (1024.0f * 1024.0f)).ToString("#0.00") + "M";

		MonoSingletion<Helper>.Instance.SaveScreenShot(ScreenShotType.Main);
		MonoSingletion<Helper>.Instance.SaveScreenShot(ScreenShotType.Favorite);
		MonoSingletion<Helper>.Instance.SaveScreenShot(ScreenShotType.History);

		// GetFloat returns 0 for a missing key, so the guide appears on first run and after any
		// version increase. Invariant culture makes the decimal point parse the same way in every
		// locale.
		if (float.Parse(Helper.g_version, CultureInfo.InvariantCulture) > PlayerPrefs.GetFloat(_tipMask.GetComponent<Guide>()._idName)) {
			_tipMask.SetActive(true);
		}
	}

	/// <summary>
	/// A change into or out of the main scene hides the loading overlay.
	/// </summary>
	void OnSceneActived(Scene current, Scene next) {
		if (next.name == "MainScene") {
			loading.SetActive(false);
		}
		if (current.name == "MainScene") {
			loading.SetActive(false);
		}
	}

	private void OnDisable() {
		SceneManager.activeSceneChanged -= this.OnSceneActived;
		UserCenter.OnUserLogin -= this.OnUserLogin;
	}

	void OnUserLogin() {
		if (UserCenter.IsLogined) {
			_loginButton1.SetActive(false);
			_loginButton2.SetActive(false);
			_loginedArea.SetActive(true);

			_loginedArea.transform.Find("Login Info").GetComponent<Text>().text = "欢迎回来\n" + UserCenter.UserMobile;
		} else {
			_loginButton1.SetActive(true);
			_loginButton2.SetActive(true);
			_loginedArea.SetActive(false);
		}
	}

	/// <summary>
	/// Only local state is reset here: the flag, password and token are cleared, and the buttons
	/// are switched directly.
	/// </summary>
	public void OnUserLogout() {
		UserCenter.IsLogined = false;
		UserCenter.UserPassword = "";
		UserCenter.UserToken = "";

		_loginButton1.SetActive(true);
		_loginButton2.SetActive(true);
		_loginedArea.SetActive(false);

		Helper.ShowMessageBox("您已成功退出");
	}
	
	private bool _isShowing;

	public void ShowMenu() {
		if (_isShowing) return;

		// The flag is set as soon as the tween starts. Taps during the one-second move therefore
		// start no second tween.
		var targetPos = new Vector3(screenWidth / 2, screenHeight / 2, 0);
		
		iTween.MoveTo(_leftMenu.gameObject, targetPos, 1f);

		_isShowing = true;
	}

	public void HideMenu() {
		if (!_isShowing) return;
		
		// Moves the menu a full screen width left of where ShowMenu puts it.
		var targetPos = new Vector3(-screenWidth / 2, screenHeight / 2, 0);
		iTween.MoveTo(_leftMenu.gameObject, targetPos, 1f);

		_isShowing = false;
	}

	public void LoginClicked() {
		this.HideMenu();
		// Additive loading keeps the main scene loaded, so this object stays subscribed to the
		// login event while the login scene is open.
		SceneManager.LoadScene("LoginRegScene", LoadSceneMode.Additive);
	}
	
	public void FavoriteClicked() {
		this.HideMenu();

		// Single mode unloads the main scene, which disables this object and runs OnDisable.
		if (UserCenter.IsLogined)
			SceneManager.LoadScene("FavoriteScene", LoadSceneMode.Single);
		else
			SceneManager.LoadScene("LoginRegScene", LoadSceneMode.Additive);
	}

	public void HistoryClicked() {
		this.HideMenu();

		if (UserCenter.IsLogined)
			SceneManager.LoadScene("HistoryScene", LoadSceneMode.Single);
		else
			SceneManager.LoadScene("LoginRegScene", LoadSceneMode.Additive);
	}

	public void HelpClicked() {
		this.HideMenu();
		SceneManager.LoadScene("HelperScene", LoadSceneMode.Additive);
	}

	public void FeedbackClicked() {
		this.HideMenu();
		SceneManager.LoadScene("FeedbackScene", LoadSceneMode.Additive);
	}

	public void ClearCacheClicked() {
		// Resets have_check_ar, empties both caches and unloads all bundles together with their
		// loaded objects. It then recomputes the label the same way Start does, without hiding the
		// menu.
		PlayerPrefs.SetInt("have_check_ar", 0);
		Caching.ClearCache();
		Singleton<SDImageCache>.instance.ClearDiskCache();
		AssetBundle.UnloadAllAssetBundles(true);
		Helper.ShowMessageBox("缓存已清除");
		Text cacheInfo = GameObject.Find("Cache Info").GetComponent<Text>();
		cacheInfo.text = ((Caching.defaultCache.spaceOccupied + Singleton<SDImageCache>.instance.DiskCacheSize()) / (1024.0f * 1024.0f)).ToString("#0.00") + "M";
	}

	public void AboutClicked() {
		this.HideMenu();
		SceneManager.LoadScene("AboutScene", LoadSceneMode.Additive);
	}

	void Update() {
	}
}
