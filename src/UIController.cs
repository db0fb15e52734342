/*
 * Singleton that drives the gameplay HUD and its popups. It writes counters, levels and values
 * read from SaveGame into fixed child positions of cached panel transforms. It switches sound,
 * music, pause and double speed through Time.timeScale, and opens the shop, death and share panels
 * with an iTween scale popup. Other controllers call its setters when their values change, and the
 * transforms are cached in Awake, so they are ready by Start. Platform actions such as ads,
 * sharing, rating and leaderboards are handed to BridgeController.
 */
using System.Collections;
using System.Collections.Generic;
using LormeTix.Bridge;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
	/// <summary>
	/// The first instance wins; a later copy destroys its own GameObject in Awake.
	/// </summary>
	public static UIController instance;
	public GameObject loadingPanel;

	public GameObject topCenter;
	public GameObject bottomRight;

	public GameObject deadPanel;
	public GameObject upgradeTowerButton;
	public GameObject upgradeTowerFalseButton;
	public GameObject x2SpeedButton;
	public GameObject timeItemPanel;
	public GameObject profilesPanel;

	public GameObject noticationPanel;
	public GameObject topLeft;

	public Text timeTurn, speedAttackText, dameText, bulletsText, ticketNumber, diamondText, waveText;
	public Text fireSkillText, iceSkillText, skillPointText;
	public Text noticationText;
	public GameObject shopPanel, sharePanel, resumePanel, soundButton, musicButton, noThankButton;
	public GameObject waveText2;
	public Text FPSText;

	public Transform transformProfilesPanel, transformTopCenter, transformTopLeft, transformBottomRight, transformShop,
		transformTimeItemPanel;

	private static UnityAction np;

	private void Awake()
	{
		if (instance == null)
			instance = this;
		else
			Destroy(gameObject);
		// Caches the transforms that the setters index by fixed child order.
		loadTransform();
	}

	private void Start()
	{
		init();
	}

	private void init()
	{
		setDiamond();
		// An argument other than 0 only refreshes the button icons, so start-up shows the saved
		// state without changing it.
		setSound(1);
		setMusic(1);
	}

	private void loadTransform()
	{
		transformProfilesPanel = profilesPanel.transform;
		transformTopCenter = topCenter.transform;
		transformTopLeft = topLeft.transform;
		transformBottomRight = bottomRight.transform;
		transformShop = shopPanel.transform;
		transformTimeItemPanel = timeItemPanel.transform;
	}

	public void loadGameplay()
	{
		Time.timeScale = 1.0f;
	}

	public void buttonSound()
	{
		SoundController.instance.turnOnMusic(2);
	}

	private IEnumerator loadScene(string sceneName)
	{
		loadingPanel.SetActive(true);
		var async = SceneManager.LoadSceneAsync(sceneName);
		while (!async.isDone)
		{
			// LoadSceneAsync progress holds at 0.9 until activation, so dividing by 0.9 lets the
			// bar reach full; progress 0.45 fills half.
			loadingPanel.transform.GetChild(0).GetComponent<Image>().fillAmount = async.progress / 0.9f;
			yield return null;
		}
	}

	/// <summary>
	/// 0 freezes scaled time; any other value sets normal speed, which also ends double speed.
	/// </summary>
	public void pause(int i)
	{
		if (i == 0)
			Time.timeScale = 0;
		else
			Time.timeScale = 1;
	}

	/// <summary>
	/// Both buttons always carry the same number i; b only picks which one is visible.
	/// </summary>
	public void setUpgradeTowerButton(int i, bool b) //b: true turn on
	{
		if (b)
		{
			upgradeTowerButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerButton.SetActive(true);
			upgradeTowerFalseButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerFalseButton.SetActive(false);
		}
		else
		{
			upgradeTowerButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerButton.SetActive(false);
			upgradeTowerFalseButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = i + "";
			upgradeTowerFalseButton.SetActive(true);
		}
	}

	public void setNotication(string s)
	{
		noticationText.text = s;
		noticationPanel.SetActive(true);
		popupScale(noticationPanel, new Vector2(0, 0));
	}

	/// <summary>
	/// Hides the panel after time seconds of scaled time, so it stays up while timeScale is 0.
	/// </summary>
	public void setNotication(string s, float time)
	{
		noticationText.text = s;
		noticationPanel.SetActive(true);
		popupScale(noticationPanel, new Vector2(0, 0));
		StartCoroutine(delayDisableObject(noticationPanel, time));
	}

	public void setWave(int lv)
	{
		waveText.text = "Wave " + lv;
		waveText.gameObject.SetActive(true);
	}

	public void setWave(int lv, int i)
	{
		waveText2.transform.GetChild(0).GetComponent<Text>().text = "Wave " + lv;
		waveText2.SetActive(true);
	}

	public void setTime(int time)
	{
		timeTurn.text = time + "";
		setPlusTower();
	}

	/// <summary>
	/// Each saved upgrade level adds 3%, so level 4 of key 21 shows "+12%". Profile rows 1 to 3
	/// show the raw levels of keys 20, 21 and 22.
	/// </summary>
	public void setPlusTower()
	{
		int i = 3;
		speedAttackText.text = "+" + i * SaveGame.instance.getKey(StaticVar.keySaveGame[21], 0) + "%";
		dameText.text = "+" + i * SaveGame.instance.getKey(StaticVar.keySaveGame[20], 0) + "%";
		bulletsText.text = "+" + i * SaveGame.instance.getKey(StaticVar.keySaveGame[22], 0) + "%";

		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text =
			"Level: " + SaveGame.instance.getKey(StaticVar.keySaveGame[20], 0);
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text =
			"Level: " + SaveGame.instance.getKey(StaticVar.keySaveGame[21], 0);
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text =
			"Level: " + SaveGame.instance.getKey(StaticVar.keySaveGame[22], 0);
	}

	/// <summary>
	/// Raises both skill icons to full alpha once key 23 is at least 19 or key 9 equals 1. Nothing
	/// here lowers the alpha again.
	/// </summary>
	public void setSkill(int i, int j)
	{
		if (SaveGame.instance.getKey(StaticVar.keySaveGame[23], 0) >= 19 ||
		    SaveGame.instance.getKey(StaticVar.keySaveGame[9], 0) == 1)
		{
			var image = fireSkillText.transform.parent.transform.parent.GetComponent<Image>();
			image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);

			image = iceSkillText.transform.parent.transform.parent.GetComponent<Image>();
			image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
		}

		fireSkillText.text = i + "";
		iceSkillText.text = j + "";
	}

	public void setScore(int s)
	{
		transformTopCenter.GetChild(3).GetChild(0).GetComponent<Text>().text = s + "";
	}

	public void setCoin(int s)
	{
		transformTopCenter.GetChild(2).GetChild(0).GetComponent<Text>().text = s + "";
	}

	public void setDiamond()
	{
		diamondText.text = SaveGame.instance.getKey(StaticVar.keySaveGame[1], 0) + "";
	}

	public void setSkillPoint()
	{
		skillPointText.text = SaveGame.instance.getKey(StaticVar.keySaveGame[24], 0) + "";
	}

	public void setLevel(int s)
	{
		transformTopCenter.GetChild(1).GetChild(0).GetComponent<Text>().text = s + "";
	}

	/// <summary>
	/// An i of 0 toggles: it writes 1 to key 28 when sound is reported on, else writes 0 and calls
	/// turnOnSound(0). For any i, the icon then follows what SoundController reports after that
	/// write.
	/// </summary>
	public void setSound(int i)
	{
		if (i == 0)
			if (SoundController.instance.checkTurnOnSoundMusic(0))
			{
				SaveGame.instance.setKey(1, StaticVar.keySaveGame[28]);
			}
			else
			{
				SaveGame.instance.setKey(0, StaticVar.keySaveGame[28]);
				SoundController.instance.turnOnSound(0);
			}
		if (SoundController.instance.checkTurnOnSoundMusic(0))
		{
			soundButton.transform.GetChild(0).gameObject.SetActive(true);
			soundButton.transform.GetChild(1).gameObject.SetActive(false);
		}
		else
		{
			soundButton.transform.GetChild(0).gameObject.SetActive(false);
			soundButton.transform.GetChild(1).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same toggle as setSound, applied to music with key 29 and without a SoundController call.
	/// </summary>
	public void setMusic(int i)
	{
		if (i == 0)
			if (SoundController.instance.checkTurnOnSoundMusic(1))
				SaveGame.instance.setKey(1, StaticVar.keySaveGame[29]);
			else
				SaveGame.instance.setKey(0, StaticVar.keySaveGame[29]);
		if (SoundController.instance.checkTurnOnSoundMusic(1))
		{
			musicButton.transform.GetChild(0).gameObject.SetActive(true);
			musicButton.transform.GetChild(1).gameObject.SetActive(false);
		}
		else
		{
			musicButton.transform.GetChild(0).gameObject.SetActive(false);
			musicButton.transform.GetChild(1).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// lv is zero-based, so 0 shows "Lv: 1". exp is a 0..1 fill shared by the top-left bar and the
	/// profile bar.
	/// </summary>
	public void setStaticLevel(int lv, float exp)
	{
		transformTopLeft.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = exp;
		transformTopLeft.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = "Lv: " + (lv + 1);
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text =
			"Level: " + (lv + 1);
		transformProfilesPanel.GetChild(0).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Image>()
			.fillAmount = exp;
		setSkillPoint();
	}

	public void setLifeCount(string s, float f)
	{
		transformTopCenter.GetChild(0).GetChild(1).GetComponent<Text>().text = s;
		transformTopCenter.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = f;
	}

	/// <summary>
	/// Shows the overlay at child 0 when cost i exceeds GameplayController.coin, for example cost
	/// 50 with 40 coins. j indexes the heroCoinBuy sprite sheet, which is loaded again on every
	/// call.
	/// </summary>
	public void setCoinBuy(int i, int j)
	{
		if (i <= GameplayController.instance.coin)
			transformBottomRight.GetChild(0).GetChild(0).gameObject.SetActive(false);
		else
			transformBottomRight.GetChild(0).GetChild(0).gameObject.SetActive(true);

		transformBottomRight.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = i + "";
		transformBottomRight.GetChild(0).GetChild(1).GetComponent<Image>().sprite =
			Resources.LoadAll<Sprite>("Sprites/Heros/heroCoinBuy")[j];
	}

	public void setTicket()
	{
		ticketNumber.text = SaveGame.instance.getKey(StaticVar.keySaveGame[11], 0) + "";
	}

	/// <summary>
	/// Acts only when b is true and the dead panel is still hidden, so repeat calls for the same
	/// death do nothing. Double speed is dropped to 1 before the panel opens.
	/// </summary>
	public void dead(bool b, int score, int lv)
	{
		if (b)
			if (!deadPanel.activeSelf)
			{
				GameplayController.instance.play = false;
				BridgeController.instance.PublishHighScore(score);
				if (Time.timeScale == 2) Time.timeScale = 1;
				deadPanel.SetActive(true);
				deadPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = score + "";
				deadPanel.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text =
					"Level: " + (lv + 1);
				popupScale(deadPanel.transform.GetChild(0).gameObject, new Vector2(0, 0), 1.2f);
				// Group mission 6 is updated only when the score matches or beats its stored
				// progress.
				if (score >= MissionController.instance.getKey(MissionController.instance.keyProcessGroupMission[6], 0))
					MissionController.instance.setEventGroupMission(6, score);
				// The no-thanks button is hidden and reappears after 3 s of scaled time.
				delayGameObject(noThankButton, 3);
			}
	}


	/// <summary>
	/// Deletes key 3, zeroes key 6 and records group and daily mission events, then reloads the
	/// Loading scene.
	/// </summary>
	public void reset()
	{
		PlayerPrefs.DeleteKey(StaticVar.keySaveGame[3]);
		SaveGame.instance.setKey(0, StaticVar.keySaveGame[6]);
		MissionController.instance.eventGroupMission(1, 1);
		MissionController.instance.eventDailyMission(3, 1);
		SceneManager.LoadScene("Loading");
	}

	/// <summary>
	/// Hides g at once and shows it again after 2 s of scaled time; the overload below takes the
	/// delay as an argument.
	/// </summary>
	public void delayGameObject(GameObject g)
	{
		g.SetActive(false);
		StartCoroutine(delaySetActiveGameObject(g));
	}

	private IEnumerator delaySetActiveGameObject(GameObject g)
	{
		yield return new WaitForSeconds(2);
		g.SetActive(true);
	}

	public void delayGameObject(GameObject g, float time)
	{
		g.SetActive(false);
		StartCoroutine(delaySetActiveGameObject(g, time));
	}

	private IEnumerator delaySetActiveGameObject(GameObject g, float time)
	{
		yield return new WaitForSeconds(time);
		g.SetActive(true);
	}

	/// <summary>
	/// Reads score and level back from the dead panel's labels, so it carries real values only
	/// after dead has filled them.
	/// </summary>
	public void share()
	{
		var score = deadPanel.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text;
		var level = deadPanel.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text;
		deadPanel.SetActive(false);
		sharePanel.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = level;
		sharePanel.transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = score;
		sharePanel.SetActive(true);
		popupScale(sharePanel.transform.GetChild(0).gameObject, new Vector2(0, 0));
		BridgeController.instance.ShareGame(null);
	}

	public void face()
	{
		BridgeController.instance.ShowFacebook(null);
	}

	public void insta()
	{
		BridgeController.instance.ShowInstagram(null);
	}

	public void restore()
	{
		// IAP restores the IAP products and subscriptions
		BridgeController.instance.RestorePurchase();
	}

	public void rank()
	{
		// Rankings shows leaderboards or achievements of the game
		BridgeController.instance.ShowLeaderBoard();
	}

	public void shareFace()
	{
		BridgeController.instance.ShareGame(null);
	}

	/// <summary>
	/// Key 30 is set to 1 and the rate panel hidden only when the bridge invokes onFinish.
	/// </summary>
	public void rate()
	{
		UnityEvent onFinish = new UnityEvent();
		onFinish.AddListener(delegate
		{
			SaveGame.instance.setKey(1, StaticVar.keySaveGame[30]);
			GameplayController.instance.ratePanel.SetActive(false);
		});
		BridgeController.instance.RateGame(onFinish);
	}

	/// <summary>
	/// Switches only between 1 and 2; with any other timeScale, such as 0 while paused, it does
	/// nothing. Child 1 is shown while double speed is on.
	/// </summary>
	public void x2Speed()
	{
		if (Time.timeScale == 1)
		{
			Time.timeScale = 2;
			x2SpeedButton.transform.GetChild(1).gameObject.SetActive(true);
			x2SpeedButton.transform.GetChild(0).gameObject.SetActive(false);
		}
		else if (Time.timeScale == 2)
		{
			Time.timeScale = 1;
			x2SpeedButton.transform.GetChild(1).gameObject.SetActive(false);
			x2SpeedButton.transform.GetChild(0).gameObject.SetActive(true);
		}
	}

	public void openShopItem(string s)
	{
		// Switches the shop to its item page: the item marker at 3 and the item scroll view at 5
		// are turned on, and the diamond marker and the other scroll views are turned off.
		transformShop.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true); //boll
		transformShop.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false); //diamond
		transformShop.GetChild(0).GetChild(3).GetChild(0).gameObject.SetActive(true); //item
		transformShop.GetChild(0).GetChild(4).gameObject.SetActive(false); // 1scroll
		transformShop.GetChild(0).GetChild(5).gameObject.SetActive(true); //itemscroll
		transformShop.GetChild(0).GetChild(6).gameObject.SetActive(false); // 2scroll
		shopPanel.SetActive(true);
		popupScale(transformShop.GetChild(0).gameObject);
		// s must parse as a float, written with a dot whatever the device's culture. The scrollbar
		// is set after the panel is activated and its popup has started.
		transformShop.GetChild(0).GetChild(5).GetChild(1).GetComponent<Scrollbar>().value = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Mirror of openShopItem for the diamond page: the diamond marker at 2 and the scroll view at
	/// 6 are turned on, and the item ones are turned off.
	/// </summary>
	public void openShopDiamond()
	{
		transformShop.GetChild(0).GetChild(1).GetChild(0).gameObject.SetActive(true); //boll
		transformShop.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(true); //diamond
		transformShop.GetChild(0).GetChild(3).GetChild(0).gameObject.SetActive(false); //item
		transformShop.GetChild(0).GetChild(4).gameObject.SetActive(false); // 1scroll
		transformShop.GetChild(0).GetChild(5).gameObject.SetActive(false); //itemscroll
		transformShop.GetChild(0).GetChild(6).gameObject.SetActive(true); // 2scroll
		shopPanel.SetActive(true);
		popupScale(transformShop.GetChild(0).gameObject);
	}

	//effect --------------

	public void popupScale(GameObject g, Vector2 vec, float time)
	{
		// Starts g at vec, where the Vector2 converts with z 0, and tweens it to full size with
		// easeOutBack, which briefly overshoots. The overloads below use 0.5 s.
		g.transform.localScale = vec;
		iTween.ScaleTo(g,
			iTween.Hash("scale", Vector3.one, "time", time, "easetype",
				iTween.EaseType.easeOutBack));
	}

	public void popupScale(GameObject g, Vector2 vec)
	{
		g.transform.localScale = vec;
		iTween.ScaleTo(g,
			iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype",
				iTween.EaseType.easeOutBack));
	}

	public void popupScale(GameObject g)
	{
		// Starting at (1, 0) makes the panel grow vertically only.
		g.transform.localScale = new Vector2(1, 0);
		iTween.ScaleTo(g,
			iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype",
				iTween.EaseType.easeOutBack));
	}

	public void popupScaleVertical(GameObject g)
	{
		// Starting at (0, 1) makes the panel grow horizontally only.
		g.transform.localScale = new Vector2(0, 1);
		iTween.ScaleTo(g,
			iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype",
				iTween.EaseType.easeOutBack));
		iTween.MoveTo(g,
			iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype",
				iTween.EaseType.easeOutBack));
	}

	/// <summary>
	/// Fixed-value setters that UI events can call with the target scrollbar as their one argument.
	/// </summary>
	public void setScroll0f(Scrollbar g)
	{
		g.value = 0f;
	}

	public void setScroll1f(Scrollbar g)
	{
		g.value = 1f;
	}

	public void setScroll0_5f(Scrollbar g)
	{
		g.value = 0.5f;
	}

	public void setScroll0_25f(Scrollbar g)
	{
		g.value = 0.25f;
	}

	public void setScroll0_75f(Scrollbar g)
	{
		g.value = 0.75f;
	}

	/// <summary>
	/// Writes time[i] into row i, so the panel needs at least as many rows as the list has entries.
	/// It then refreshes the coin-buy display through GameplayController.
	/// </summary>
	public void loadTimeItem(List<string> time)
	{
		for (var i = 0; i < time.Count; i++)
			transformTimeItemPanel.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text = time[i];
		GameplayController.instance.setCoinBuy();
	}

	/// <summary>
	/// Public so other scripts can start it; the wait uses scaled time.
	/// </summary>
	public IEnumerator delayDisableObject(GameObject g, float time)
	{
		yield return new WaitForSeconds(time);
		g.SetActive(false);
	}
}
