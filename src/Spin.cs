/*
 * Runs a reward wheel. A spin is paid for with a saved ticket, a rewarded ad or diamonds. A reward
 * index is then drawn, and a highlight hops across the roll slots before it blinks on the drawn
 * slot. Finally the matching reward is shown and granted. The isSpin flag blocks new paid spins
 * until spinFinish clears it, and the coroutines chain countSpin into effectFinishSpin into
 * spinFinish, with rollReset restoring the slots a second later.
 */
using System.Collections;
using LormeTix.Bridge;
using UnityEngine;
using UnityEngine.Events;

public class Spin : MonoBehaviour {
	/// <summary>
	/// Slots of the wheel. Each child needs a highlight at child 0 and an icon at child 2 that gets
	/// scaled. Slot order must match reward indexes 0 to 5, because the drawn index selects the
	/// final slot directly.
	/// </summary>
	public Transform roll;
	/// <summary>
	/// Popup whose child(0)/child(0)/child(1) holds one child per reward index; only the drawn one
	/// is left active.
	/// </summary>
	public GameObject
		spinReward; // KP -   item, money

	/// <summary>
	/// Set when a spin is paid for and cleared in spinFinish, so presses during the animation are
	/// ignored.
	/// </summary>
	private bool isSpin;

	private void Start() {
		isSpin = false;
	}

	/// <summary>
	/// k chooses payment: 1 spends a ticket and opens the item shop when none is left; 0 spins
	/// after a rewarded ad finishes; 2 spends StaticVar.costTicket diamonds and opens the diamond
	/// shop if the check or the deduction fails. Any other value does nothing.
	/// </summary>
	public void spin(int k) //ticket
	{
		if (!isSpin)
			if (k == 1)
			{
				if (SaveGame.instance.getKey(StaticVar.keySaveGame[11], 0) > 0)
				{
					isSpin = true;
					SaveGame.instance.setKey(
						SaveGame.instance.getKey(StaticVar.keySaveGame[11], 0) - 1,
						StaticVar.keySaveGame[11]);
					UIController.instance.setTicket();
					spin();
				}
				else
				{
					UIController.instance.openShopItem("1");
				}
			}
			else if (k == 0)
			{
				UnityEvent onFinish = new UnityEvent();
				// isSpin is set only inside the finish callback, so the wheel starts only once the
				// ad reports it finished.
				onFinish.AddListener(delegate
				{
					isSpin = true;
					spin();
				});
				var check = BridgeController.instance.ShowRewardedAd(onFinish, null);
				if (check) GameplayController.instance.watchVideoFinish();
			}
			else if (k == 2)
			{
				// The && short-circuits, so the deduction is tried only after the balance check
				// passes.
				if (SaveGame.instance.checkDiamond(StaticVar.costTicket) &&
				    SaveGame.instance.setDiamond(-StaticVar.costTicket))
				{
					isSpin = true;
					spin();
				}
				else
				{
					UIController.instance.openShopDiamond();
				}
			}
	}

	public void spin() {
		MissionController.instance.eventDailyMission(8, 1);
		// Draws 0..99. For example, 7 gives reward 0, which covers 10 values, and 30 falls in
		// 28..45 and gives reward 2. Rewards 1 to 5 each cover 18 values.
		var i = Random.Range(0, 10000) % 100;

		if (i < 10)
			i = 0;
		else if (i < 28)
			i = 1;
		else if (i < 46)
			i = 2;
		else if (i < 64)
			i = 3;
		else if (i < 82)
			i = 4;
		else if (i < 100)
			i = 5;

		// Lights the first slot because countSpin starts with j = 0 and turns that slot off on its
		// first hop.
		roll.GetChild(0).GetChild(0).gameObject.SetActive(true);
		// Random.Range with ints excludes 10, so the hop count is 36, 42, 48 or 54.
		StartCoroutine(countSpin(Random.Range(6, 10) * 6, 0, i));
	}

	public void spinFinish(int i) {
		var item = spinReward.transform.GetChild(0).GetChild(0).GetChild(1);
		foreach (Transform g in item) g.gameObject.SetActive(false);
		item.GetChild(i).gameObject.SetActive(true);
		spinReward.SetActive(true);
		SoundController.instance.turnOnMusic(11);
		UIController.instance.popupScale(spinReward.transform.GetChild(0).gameObject, new Vector2(0, 0));
		isSpin = false;
		// rollReset runs one second later and clears every highlight and icon scale.
		Invoke("rollReset", 1);
		if (i == 0)
			SaveGame.instance.setDiamond(20);
		else if (i == 1)
			rewardItem(i);
		else if (i == 2)
			rewardItem(i);
		else if (i == 3)
			rewardItem(i);
		else if (i == 4)
			rewardItem(i);
		else if (i == 5) rewardItem(i);
	}

	/// <summary>
	/// Rewards 2, 3 and 5 add 60 to their saved counter, while 1 and 4 add one and refresh the top
	/// center display. Any other value grants nothing.
	/// </summary>
	public void rewardItem(int i) {
		int money = 60;
		if (i == 5) //bomb
		{
			SaveGame.instance.setKey(
				SaveGame.instance.getKey(StaticVar.keySaveGame[16], 0) + money,
				StaticVar.keySaveGame[16]);
			Debug.Log("buyItem  " + i);
		}
		else if (i == 4) //magnetism
		{
			SaveGame.instance.setKey(
				SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0) + 1,
				StaticVar.keySaveGame[19]);
			GameplayController.instance.setTopCenter();
			Debug.Log("buyItem  " + i);
		}
		else if (i == 3) //bong
		{
			SaveGame.instance.setKey(
				SaveGame.instance.getKey(StaticVar.keySaveGame[14], 0) + money,
				StaticVar.keySaveGame[14]);
			Debug.Log("buyItem  " + i);
		}
		else if (i == 2) //silver
		{
			SaveGame.instance.setKey(
				SaveGame.instance.getKey(StaticVar.keySaveGame[15], 0) + money,
				StaticVar.keySaveGame[15]);
			Debug.Log("buyItem  " + i);
		}
		else if (i == 1) //heart
		{
			SaveGame.instance.setKey(
				SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0) + 1,
				StaticVar.keySaveGame[18]);
			GameplayController.instance.setTopCenter();

			Debug.Log("buyItem  " + i);
		}
	}


	public void rollReset() {
		for (var i = 0; i < roll.childCount; i++) {
			roll.GetChild(i).GetChild(0).gameObject.SetActive(false);
			roll.GetChild(i).GetChild(2).localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// i is hops left, j the lit slot and l the drawn reward. Each hop waits 0.1 s, lights a random
	/// slot, unlights j, and starts a new coroutine until i reaches 0.
	/// </summary>
	public IEnumerator countSpin(int i, int j, int l) {
		var delay = 2f;
		yield return new WaitForSeconds(delay * 0.05f);
		var k = Random.Range(0, 100) % roll.childCount;
		roll.GetChild(k).GetChild(0).gameObject.SetActive(true);
		SoundController.instance.turnOnMusic(14);

		roll.GetChild(k).GetChild(2).localScale = new Vector3(1.2f, 1.2f, 1);
		roll.GetChild(j).GetChild(0).gameObject.SetActive(false);
		roll.GetChild(j).GetChild(2).localScale = new Vector3(1, 1, 1);
		j = k;
		i--;
		if (i > 0)
			StartCoroutine(countSpin(i, j, l));
		else
			StartCoroutine(effectFinishSpin(l, j));
	}

	public IEnumerator effectFinishSpin(int i, int j) {
		float delay = 0.2f;
		yield return new WaitForSeconds(0.05f);
		// Unlights the last hop, enlarges the drawn slot to 1.35 and blinks it five times with
		// half-periods of 0.2, 0.1, about 0.067, 0.05 and 0.04 s, about 0.91 s in all, before
		// granting it.
		roll.GetChild(j % roll.childCount).GetChild(0).gameObject.SetActive(false);
		roll.GetChild(j).GetChild(2).localScale = new Vector3(1, 1, 1);

		roll.GetChild(i % roll.childCount).GetChild(0).gameObject.SetActive(true);
		roll.GetChild(i).GetChild(2).localScale = new Vector3(1.35f, 1.35f, 1);

		for (var k = 1; k < 6; k++)
		{
			yield return new WaitForSeconds(delay / k);
			SoundController.instance.turnOnMusic(14);
			roll.GetChild(i % roll.childCount).GetChild(0).gameObject.SetActive(false);
			yield return new WaitForSeconds(delay / k);
			roll.GetChild(i % roll.childCount).GetChild(0).gameObject.SetActive(true);
		}

		spinFinish(i);
	}
}
