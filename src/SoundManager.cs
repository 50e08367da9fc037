using UnityEngine;
/// <summary>
/// There is no audio device: each sound is written to the player log instead.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager> {
	public void playpunch() {
		Debug.Log("Sound: punch");
	}
	public void useSpell(GOODEFFECTTYPE effect) {
		Debug.Log("Sound: spell " + effect);
	}
	public void playcardsound(Object_Card card) {
		Debug.Log("Sound: card " + card.name);
	}
}
