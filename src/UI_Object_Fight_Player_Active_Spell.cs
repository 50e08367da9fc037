/*
 * Holds the spell in use, shows its name or blank text, and returns it on request.
 */
using TMPro;
public class UI_Object_Fight_Player_Active_Spell : MonoSingleton<UI_Object_Fight_Player_Active_Spell> {
	public TMP_Text label;
	FightCard_Spell spell;

	public void ini(FightCard_Spell spell, bool show) {
		this.spell = spell;
		label.text = show ? spell.card.name : "";
	}
	public FightCard_Spell getSpell() {
		return spell;
	}
}
