using System;
using SimpleJSON;
/// <summary>
/// One card of the catalogue. Troops and buildings use target, transport, damage kind, hitpoints
/// and damage; spells use effect, value and duration.
/// </summary>
public class Object_Card {
	public int id;
	public string name;
	public CARD_TYPE type;
	public CARD_TARGET target;
	public CARD_TARGET transport;
	public DAMAGETYPE damagetype;
	public int hitpoints;
	public int damage;
	public GOODEFFECTTYPE effecttype;
	public int value;
	public int duration;

	public Object_Card(JSONNode data) {
		id = data["id"].AsInt;
		name = data["name"].Value;
		Enum.TryParse(data["type"].Value, out type);
		Enum.TryParse(data["target"].Value, out target);
		Enum.TryParse(data["transport"].Value, out transport);
		Enum.TryParse(data["damagetype"].Value, out damagetype);
		hitpoints = data["hitpoints"].AsInt;
		damage = data["damage"].AsInt;
		Enum.TryParse(data["effecttype"].Value, out effecttype);
		value = data["value"].AsInt;
		duration = data["duration"].AsInt;
	}
}
