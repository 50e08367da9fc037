/*
 * Shows the text of the term "Tutorial/" plus the tutorial's name through InfoService.
 */
using I2.Loc;
public class TutorialService : MonoSingleton<TutorialService> {
	public enum TUTORIALS { WARNINGSPELLSALSODAMAGEYOURTROOPS }

	public void showTutorial(TUTORIALS tutorial) {
		MonoSingleton<InfoService>.Instance.showInfo(tutorial.ToString(), ScriptLocalization.Get("Tutorial/" + tutorial));
	}
}
