/// <summary>
/// Sign-in is not rebuilt: the start sets the signed-in user's id.
/// </summary>
public class OnlineService : MonoSingleton<OnlineService> {
	public string userid;

	public string getUserId() {
		return userid;
	}
}
