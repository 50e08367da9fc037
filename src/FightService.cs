using System.Linq;
using SimpleJSON;
public class FightService : MonoSingleton<FightService> {
	public Fightdeck playerfightdeck;

	/// <summary>
	/// A deck in the server's reply shape: the user, troop entries and spell entries. An id that is
	/// not in the catalogue leaves its entry without a card.
	/// </summary>
	public class Fightdeck {
		public class Entry {
			public Object_Card card;
			public int level;
		}
		public string name;
		public Entry[] cards;
		public Entry[] spells;

		public Fightdeck(JSONNode data) {
			name = data["user"]["name"].Value;
			cards = readEntries(data["cards"]);
			spells = readEntries(data["spells"]);
		}
		static Entry[] readEntries(JSONNode list) {
			Entry[] entries = new Entry[list.Count];
			for (int c = 0; c < list.Count; c++) {
				entries[c] = new Entry { level = list[c]["level"].AsInt };
				MonoSingleton<GameDataService>.Instance.data_cards.TryGetValue(list[c]["id"].AsInt, out entries[c].card);
			}
			return entries;
		}
		public int getCurrentCardCounts() {
			return cards.Count(entry => entry.card != null);
		}
	}
}
