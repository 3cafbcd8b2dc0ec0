/*
 * Shows one shoe shop tile: two colour swatches, the title, speed and reaction values, and a price
 * label whose text depends on the tile's bought and in-use flags. Unbought shoes show a buy label
 * with the store's localized price, looked up by the tile id. Tapping the buy button dispatches
 * buy with this renderer.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ShoeItemRenderer : ItemRenderer {
	override public float	length { get { return 15f; } }
	
	public Signal1          buy = new Signal1(typeof(ShoeItemRenderer));
	public ShoeTileData     tileData;
	public tk2dSprite       detail;
    public tk2dSprite       color1;
    public tk2dSprite       color2;
    public tk2dUIItem       buyButton;
    public TextMesh         price;
    public CCText           title;
    public CCText           reaction;
    public CCText           speed;
	
	public static ShoeItemRenderer create(TileData data) {
		return (ShoeItemRenderer) STUtils.createObject("Tiles/ShoeTile", typeof(ShoeItemRenderer));
	}

	override public void Awake()
	{
	}
	
	//METHODS

	override public void prepareTile(){
        // In use is checked first, so a bought shoe that is in use reads inUse rather than the
        // select label.
        if(tileData.bought && tileData.inUse)
            price.text  = StringsStore.Get("inUse");
        else if(tileData.bought)
            price.text = StringsStore.Get("fcSelectButton");
        else
            price.text  = StringsStore.Get("buy") + " " + App.Instance().storeManager.purchaseStore.getLocalizedProductPriceWithoutCountryName((string)tileData.id);
        color1.color    = tileData.color1;
        color2.color    = tileData.color2;
        title.Text      = tileData.title;
        speed.Text      = tileData.speed.ToString();
        reaction.Text   = tileData.reaction.ToString();
        buyButton.OnClick += delegate{buy.dispatch(this);};
	}
	
	override public void clearPrice()
	{
		price.text = string.Empty;
	}
	
	override public void setData(TileData data){
		tileData = data as ShoeTileData;
		prepareTile();
	}
	
	override public TileData getData(){
		return tileData;
	}
	
	override public void OnDestroy()
	{
		tileData = null;
	}
}
