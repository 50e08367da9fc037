/*
 * Bundles a card, its level, owning side and UI view for a fight, copying the card's target at
 * construction.
 */
using UnityEngine;
public class FightCard {
	
	public UI_Object_Fight_Player_Card ui;
	public Object_Card card;
	public int level;
	public CARD_TARGET target;
    public int used;
    public bool playercard = true;

	public FightCard(bool playercard, Object_Card card, int level) {
		this.playercard = playercard;
		this.card = card;
		this.level = level;
		target = card.target;
	}
}
