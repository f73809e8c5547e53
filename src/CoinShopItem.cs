/*
 * Shows one coin product from a purchase catalog entry and starts its purchase on request. Init
 * stores the product, sets the count and picks the sprite whose name matches, then Update fills
 * the text straight away. Update runs every frame, so a language change redraws the text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinShopItem : MonoBehaviour {
	[SerializeField] private Image itemImage;
	[SerializeField] private Text itemDescription;
	[SerializeField] private Text itemNum;
	[SerializeField] private Text itemValue;
	[SerializeField] private GameObject descriptionParent;
	[SerializeField] private List<Sprite> coinSpriteList = new List<Sprite>();

	private CF.Purchase.ProductDto p;
	public void Init(CF.Purchase.ProductDto p){
		if(p == null){ return; }
		this.p = p;
		gameObject.name = p.productId;
		itemNum.text = "x" + p.volume;
		Sprite spriteTemp = null;
		// Stops at the first sprite with a matching name, and if no name matches the image keeps
		// its current sprite.
		for(int i=0,imax=coinSpriteList.Count; i<imax; i++){
			spriteTemp = coinSpriteList[i];
			if(spriteTemp == null){ continue; }
			if(spriteTemp.name == p.spriteName){
				itemImage.sprite = spriteTemp;
				break;
			}
		}
		Update();
	}
	private void Update(){
		if(p == null){ return; }
		// Japanese shows the yen price and description, while any other language shows the dollar
		// fields.
		itemDescription.text = SaveData.Japanese ? p.description : p.descriptionEn;
		itemValue.text = SaveData.Japanese ? "￥" + p.price : "$" + p.priceEn;
		// The description box is hidden when the chosen text is empty.
		descriptionParent.SetActive(!string.IsNullOrEmpty(itemDescription.text));
	}
	public void BuyCoin(){
		// Ignored until Init has stored a product with an id.
		if( p==null || string.IsNullOrEmpty(p.productId)){ return; }
		MainManager.Instance.Purchase(p.productId, true);
	}
}
