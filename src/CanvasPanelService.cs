/// <summary>
/// Records which canvas panel is shown; null means none yet.
/// </summary>
public class CanvasPanelService : MonoSingleton<CanvasPanelService> {
	public enum panels { FIGHT }
	public panels? shownpanel;

	public void showPanel(panels panel) {
		shownpanel = panel;
	}
}
