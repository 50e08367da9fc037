/*
 * Shows one message on its label, replacing the last; the key is not shown.
 */
using TMPro;
public class InfoService : MonoSingleton<InfoService> {
	public TMP_Text label;

	public void showInfo(string key, string text) {
		label.text = text;
	}
}
