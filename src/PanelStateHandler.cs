/*
 * Keeps the latest state for each panel; setting it again replaces the entry.
 */
using System.Collections.Generic;
public class PanelStateHandler : MonoSingleton<PanelStateHandler> {
	public Dictionary<PanelTypes, PanelState> states = new Dictionary<PanelTypes, PanelState>();

	public void setPanelState(PanelTypes panel, PanelState state) {
		states[panel] = state;
	}
}
