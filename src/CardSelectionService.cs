/*
 * Lists the offered cards on one label and, on a pick, passes that card and the stored slot to the
 * caller's callback. ini must run before select, which expects an index within the list.
 */
using System.Collections.Generic;
using TMPro;
public class CardSelectionService : MonoSingleton<CardSelectionService> {
	public delegate void Selectioncallback(Object_Card card, int pos);
	public TMP_Text label;
	public List<Object_Card> cards;
	Selectioncallback callback;
	int pos;

	public void ini(List<Object_Card> cards, Selectioncallback callback, int pos, string type, bool manuel, string title) {
		this.cards = cards;
		this.callback = callback;
		this.pos = pos;
		label.text = title + ":";
		for (int c = 0; c < cards.Count; c++) {
			// Two cards give, for example, "Select Card: 1=Dragon 2=Bat".
			label.text += " " + (c + 1) + "=" + cards[c].name;
		}
	}
	/// <summary>
	/// The click on the listed card at this index.
	/// </summary>
	public void select(int index) {
		callback(cards[index], pos);
	}
}
