/// <summary>
/// シーン切替演出. SceneLoaderThread steps it through a load: LoadFirst or LoadStart begins it, the
/// LoadEffect steps return true once their part is done, and LoadEnd finishes it.
/// </summary>
public interface ISceneLoadEvent
{
	void LoadFirst();
	void LoadStart();
	bool LoadEffectIn();
	bool LoadEffectOut();
	bool LoadEffectIdle();
	void LoadEnd();
}
