using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of the menu scenes: coins, lives and the time to the next life, with the life recovery and
/// coin shop dialogs.
/// </summary>
public class HeaderManager : MonoBehaviour
{
	/// <summary>
	/// Coins for SaveData.BuyLifeNum lives.
	/// </summary>
	public const int BuyLifeCoin = 5;

	[SerializeField]
	private Text coinText;
	[SerializeField]
	private Text lifeText;
	[SerializeField]
	private Text lifeTimeText;
	[SerializeField]
	private GameObject lifeAnimation;

	[SerializeField]
	private GameObject lifeRecoveryDialog;
	[SerializeField]
	private GameObject videoButton;

	[SerializeField]
	private GameObject coinShopDialog;
	[SerializeField]
	private CoinShopItem coinShopItem;
	[SerializeField]
	private List<CoinShopItem> coinShopItemList = new List<CoinShopItem>();

	private void Update()
	{
		coinText.text = SaveData.Coin.ToString();
		lifeText.text = SaveData.Life.ToString();
		// Full lives show no countdown; otherwise minutes and seconds, 754 seconds reading 12:34.
		int time = (int)SaveData.LifeTimeFloat;
		lifeTimeText.text = (SaveData.Life >= SaveData.LifeNum) ? "FULL" : (time / 60).ToString("00") + ":" + (time % 60).ToString("00");
	}

	/// <summary>
	/// Plays the spent-life animation, then starts the stage.
	/// </summary>
	public void StartLifeAnimation()
	{
		StartCoroutine(LifeAnimation());
	}

	private IEnumerator LifeAnimation()
	{
		lifeAnimation.SetActive(true);
		yield return new WaitForSeconds(1f);
		ServerController.serverController.masterServerGUI.Training();
	}

	public void OpenLifeRecoveryDialog()
	{
		videoButton.SetActive(MainManager.Instance.VideoReadey());
		lifeRecoveryDialog.SetActive(true);
	}

	public void CloseLifeRecoveryDialog()
	{
		lifeRecoveryDialog.SetActive(false);
	}

	/// <summary>
	/// Buys lives with coins; without enough coins the coin shop opens instead.
	/// </summary>
	public void BuyLife()
	{
		if (SaveData.Coin < BuyLifeCoin)
		{
			ButtonSound.PlayStatic(true);
			OpenCoinShopDialog();
			return;
		}

		SaveData.Coin -= BuyLifeCoin;
		SaveData.Life += SaveData.BuyLifeNum;
		ButtonSound.DecisionStatic();
		MainManager.InsertHstItem(MainManager.ItemType.Life, MainManager.GetPlace.BuyCoin, SaveData.Coin + BuyLifeCoin, SaveData.Coin);
		CloseLifeRecoveryDialog();
	}

	/// <summary>
	/// Shows a video for one life.
	/// </summary>
	public void WatchVideo()
	{
		if (!MainManager.Instance.VideoReadey())
		{
			return;
		}

		MainManager.Instance.ShowVideo(CloseLifeRecoveryDialog);
	}

	/// <summary>
	/// Lists one item per product; without a product list the store is initialized first.
	/// </summary>
	public void OpenCoinShopDialog()
	{
		coinShopDialog.SetActive(true);

		if (!MainManager.HasProductJson())
		{
			MainManager.Instance.InitPurchase(CreateCoinShopItem);
			return;
		}

		CreateCoinShopItem();
	}

	public void CloseCoinShopDialog()
	{
		coinShopDialog.SetActive(false);
	}

	private void CreateCoinShopItem()
	{
		foreach (CoinShopItem item in coinShopItemList)
		{
			if (item != null)
			{
				Destroy(item.gameObject);
			}
		}
		coinShopItemList.Clear();

		CF.Purchase.ProductDto[] productList = MainManager.GetProductList();
		if (productList == null)
		{
			return;
		}

		// The template is switched on only while it is cloned.
		coinShopItem.gameObject.SetActive(true);
		foreach (CF.Purchase.ProductDto p in productList)
		{
			CoinShopItem item = Instantiate(coinShopItem);
			item.transform.SetParent(coinShopItem.transform.parent, false);
			item.Init(p);
			coinShopItemList.Add(item);
		}
		coinShopItem.gameObject.SetActive(false);
	}
}
