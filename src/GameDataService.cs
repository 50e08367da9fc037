/*
 * Holds the game's lookup tables on one singleton component, alongside two serializable
 * name-and-asset pair types. In the shown code only data_cards gets filled: Awake parses the
 * "cards" text resource as JSON and stores each card under its id. Every other collection keeps
 * its initial value here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ArabicSupport;


/// <summary>
/// Serializable lets Unity show and edit arrays of these pairs in the Inspector.
/// </summary>
[Serializable]
public class MiscSprites {
    public string name;
    public Sprite sprite;
}
[Serializable]
public class MiscMaterial {
    public string name;
    public Material sprite;
}
public partial class GameDataService : MonoSingleton<GameDataService>
{
    public MiscSprites[] misc_sprites;
    public MiscMaterial[] misc_material;
	
	//CARD DATA

	public List<Object_Chest_Template> data_chests = new List<Object_Chest_Template>();
	public Hashtable images_value_items = new Hashtable();
	public Hashtable images_value_cards = new Hashtable();
	public Dictionary<int, Object_Card> data_cards = new Dictionary<int, Object_Card>();
	public List<Object_Arena> data_arena = new List<Object_Arena>();
  	public Hashtable rarity = new Hashtable();
 	public Dictionary<CARD_RARITY,List<Object_UpgradeCost>> upgradecost = new Dictionary< CARD_RARITY, List<Object_UpgradeCost>>();
	
	public Dictionary<string, Sprite> misc_images_ = new Dictionary<string, Sprite>();
	public Dictionary<string, Material> misc_material_ = new Dictionary<string, Material>();
 	public Dictionary<CARD_RARITY, Sprite> card_backs = new Dictionary<CARD_RARITY, Sprite>();
 
 	public SliderColorValues[] slidercolorvalues = new SliderColorValues[2];
	public int maxValueForFreeChest = 3000;
	
 	public Dictionary< CHEST_TYPE, Sprite[] > chestsprites =  new Dictionary< CHEST_TYPE, Sprite[]>();
	
	public Dictionary< CARD_RARITY, int > goldformax =  new Dictionary< CARD_RARITY, int >();

	public Dictionary< CARD_VALUE_ITEM, Card_Info_Item > cardinfoitems =  new Dictionary< CARD_VALUE_ITEM, Card_Info_Item >();
	public Dictionary< CARD_RARITY, int[] > levelmultiplikator =  new Dictionary< CARD_RARITY, int[] >();
	public List< CHEST_TYPE > chestcycle = new List<CHEST_TYPE>();
	
	public Dictionary<DAMAGETYPE,Sprite> damagetypeicon = new Dictionary<DAMAGETYPE, Sprite>();
	public Dictionary<GOODEFFECTTYPE,Sprite> goodeffecticon = new Dictionary<GOODEFFECTTYPE, Sprite>();
	public Dictionary<HITPOINTTYPE,Sprite> hitpointicon = new Dictionary<HITPOINTTYPE, Sprite>();

	/// <summary>
	/// Unity calls Awake when the component loads and before any Start, so code in Start methods
	/// can already read data_cards.
	/// </summary>
	void Awake()
	{
		SimpleJSON.JSONNode cards = SimpleJSON.JSON.Parse(Resources.Load<TextAsset>("cards").text);
		// Each element of the parsed JSON node is visited by index and turned into one
		// Object_Card.
		for (int c = 0; c < cards.Count; c++)
		{
			Object_Card card = new Object_Card(cards[c]);
			// The indexer overwrites existing keys, so if two entries share id 5, the later one
			// wins without an error.
			data_cards[card.id] = card;
		}
	}
}
