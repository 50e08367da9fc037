/// <summary>
/// A spell in a fight: copies effect and duration from its card, and starts usable.
/// </summary>
public class FightCard_Spell : FightCard {
	public GOODEFFECTTYPE effecttype;
	public int duration;
	public bool canuse = true;

	public FightCard_Spell(bool playercard, Object_Card card, int level) : base(playercard, card, level) {
		effecttype = card.effecttype;
		duration = card.duration;
	}
	public int getValue() {
		return card.value;
	}
}
