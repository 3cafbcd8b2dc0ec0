/*
 * Fills one leaderboard row from RankTileData: the player name, or PLAYER followed by the player
 * id, the rank and points with group separators, and an arrow turned by how the rank moved. A text
 * colour marks the current user's row, and for that row the name comes from the stored player
 * account instead. setData hides the tile when given null and shows it again for the next non-null
 * data.
 */
using UnityEngine;
using UnityHTTP;

[System.Serializable]
public class RankItemRenderer : ItemRenderer {
	override public float	length { get { return 2.8f; } }
	
	public RankTileData     tileData;
    public tk2dUIItem       uiItem;
    public tk2dTextMesh     displayName;
    public tk2dTextMesh     points;
    public tk2dTextMesh     rank;
    public GameObject       line;
    public tk2dSprite       arrow;
    
    [System.NonSerialized]
    static public Signal0   onDetailClicked = new Signal0();
    
    public static Component create(TileData data) {
    	return STUtils.createObject("Tiles/RankTile", typeof(RankItemRenderer));
    }

	override public void Awake()
	{
	}
    
    override public void prepareTile(){

        //set rank
        displayName.text    = !string.IsNullOrEmpty(tileData.name) ? tileData.name: "PLAYER" + tileData.playerId;
        // A negative rank shows no rank or points, so a reused tile keeps none of its previous row.
        if (tileData.rankInt >= 0)
        {
            // Ranks above 999,999,999 show a fixed 1,000,000,000+ label; smaller ones use the
            // culture's group separator, so 12345 becomes 12,345 where that separator is a comma.
            rank.text = tileData.rankInt <= 999999999 ? tileData.rankInt.ToString("n0") : "1,000,000,000+";
            points.text = string.Format("{0} {1}", tileData.pointInt.ToString("n0"), StringsStore.Get("pts"));
        }
        else
        {
            rank.text = points.text = string.Empty;
        }
        
        //set arrow
        if (tileData.previousRank > 0){
            // An improved rank puts the arrow upright; a worse rank turns it 180 degrees and no
            // change or no previous rank turns it 270.
            if (tileData.rankInt <tileData.previousRank)
            {
                arrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else if (tileData.rankInt >tileData.previousRank)
            {
                arrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
            }
            else
            {
                arrow.transform.localRotation = Quaternion.Euler(0, 0, 270);
            }
        }
        else
        {
            arrow.transform.localRotation = Quaternion.Euler(0, 0, 270);
        }
        
        if (Equals(tileData.id, "user")) {
            Color32 textCol = new Color32(38, 46, 130, 255);
            displayName.color    = textCol;
            rank.color           = textCol;
            points.color         = textCol;
            PlayerAccount  account  = App.Instance().storeManager.accountStore.retrievePlayer();
            // With no last name the account display name is used; otherwise first and last name,
            // both in upper case.
            displayName.text = string.IsNullOrEmpty(account.lastName) ? account.displayName.ToUpper() : account.firstName.ToUpper() + " " + account.lastName.ToUpper();
        } else {
            Color32 textCol = new Color32(0, 154, 206, 255);
            displayName.color    = textCol;
            rank.color           = textCol;
            points.color         = textCol;
        }
    }

	override public void setData(TileData data)
	{
		if (data != null) {
			if (!gameObject.active)	gameObject.SetActive(true);
			tileData = data as RankTileData;
			prepareTile();
		}
		else 
			gameObject.SetActive(false);
	}
	
	override public TileData getData()
	{
		return tileData;
	}

    void OnTileClick()
    {
    }
}
