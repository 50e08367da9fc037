/// <summary>
/// Tracks the single shown panel; hide sets it back to null.
/// </summary>
public class PanelManager : MonoSingleton<PanelManager> {
	public PanelTypes? shownpanel;

	public void show(PanelTypes panel, PanelLevel level) {
		shownpanel = panel;
	}
	public void hide() {
		shownpanel = null;
	}
}
