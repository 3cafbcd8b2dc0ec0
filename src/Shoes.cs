/*
 * Translates between in-game shoe ids and store purchase ids, and looks up each shoe's localized
 * name, price title and description through StringsStore. All five methods switch on the same four
 * shoe ids. The reverse purchase lookup falls back to "standard" for an unknown id, and every
 * other lookup falls back to an empty string.
 */
using System;

[Serializable]
public class Shoes
{
	/// <summary>
	/// The basic shoe has no purchase id, so "stickBasic" and any unrecognised id both yield an
	/// empty string.
	/// </summary>
	public static String purchaseIdFromShoeId(string shoeId)
	{
		switch (shoeId)
		{
			case "stickBasic":
				return string.Empty;
			
			case "stickReact":
				return "shoeStickReact";
			
			case "stickSpeed":
				return "shoeStickSpeed";
			
			case "stickResponders":
				return "shoeStickResponders";
			
			default:
				return string.Empty;
		}
	}
	
	/// <summary>
	/// Reverses purchaseIdFromShoeId: an empty purchase id maps back to stickBasic, so the basic
	/// shoe round-trips. Any unrecognised purchase id, null included, gives "standard", which none
	/// of the display lookups here match.
	/// </summary>
	public static String shoeIdFromPurchaseId(string shoeId)
	{
		switch (shoeId)
		{
			case "":
				return "stickBasic";
			
			case "shoeStickReact":
				return "stickReact";
			
			case "shoeStickSpeed":
				return "stickSpeed";
			
			case "shoeStickResponders":
				return "stickResponders";
			
			default:
				return "standard";
		}
	}
	
	public static String getDisplayNameFromShoeId(string @ref)
	{
		switch (@ref)
		{
			case "stickBasic":
				return StringsStore.Get("shoeStickBasic");
			
			case "stickReact":
				return StringsStore.Get("shoeStickReact");
			
			case "stickSpeed":
				return StringsStore.Get("shoeStickSpeed");
			
			case "stickResponders":
				return StringsStore.Get("shoeStickResponders");
			
			default:
				return string.Empty;
		}
	}
	
	public static String getDisplayPriceTitleFromShoeId(string @ref)
	{
		switch (@ref)
		{
			case "stickBasic":
				return StringsStore.Get("shoeStickBasicPrice");
			
			case "stickReact":
				return StringsStore.Get("shoeStickReactPrice");
			
			case "stickSpeed":
				return StringsStore.Get("shoeStickSpeedPrice");
			
			case "stickResponders":
				return StringsStore.Get("shoeStickRespondersPrice");
			
			default:
				return string.Empty;
		}
	}
	
	/// <summary>
	/// The basic shoe has no description key, so it returns empty, just as an unknown id does.
	/// </summary>
	public static String getDisplayDescriptionFromShoeId(string @ref)
	{
		switch (@ref)
		{
			case "stickBasic":
				return string.Empty;
			
			case "stickReact":
				return StringsStore.Get("displayDescriptionReact");
			
			case "stickSpeed":
				return StringsStore.Get("displayDescriptionSpeed");
			
			case "stickResponders":
				return StringsStore.Get("displayDescriptionResponders");
			
			default:
				return string.Empty;
		}
	}
}
