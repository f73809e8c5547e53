/*
 * Runs one scene transition at a time as a step machine: Initialize stores the target and an
 * update delegate, and Update calls that delegate every frame while mode counts through the steps.
 * The target is taken by name unless the name is empty, in which case the build index is used.
 * Each sequence ends by destroying the effect through LoadEnd and calling End, which clears the
 * state and deactivates the GameObject so Update stops until the next Initialize.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderThread : MonoBehaviour 
{
    private string sceneName = string.Empty;
    private int sceneBuildIndex;

    public bool IsActive
    {
        get;
        private set;
    }

    private ISceneLoadEvent iSceneLoadEvent;

    private void Initialize(int sceneBuildIndex, string sceneName, ISceneLoadEvent iSceneLoadEvent, System.Action update)
    {
        // IsActive is raised before the first step so SceneLoader drops overlapping ChangeScene
        // requests.
        IsActive = true;
        this.sceneBuildIndex = sceneBuildIndex;
        this.sceneName = sceneName;
        this.iSceneLoadEvent = iSceneLoadEvent;
        this.update = update;
        gameObject.SetActive(true);
        mode = 0;
        // Running the first step at once means the effect is shown, and for FirstScene the load is
        // requested, in the same frame as the call.
        this.update();
    }

    private System.Action update;

    private void Update()
    {
        if (update == null)
        {
            return;
        }
        update();
    }

    private int mode;

    private AsyncOperation asyncOperation;

    private void End()
    {
        this.sceneBuildIndex = 0;
        this.sceneName = string.Empty;
        this.iSceneLoadEvent = null;
        mode = 0;
        asyncOperation = null;
        // A deactivated component gets no Update calls, so the leftover update delegate does not
        // run again.
        gameObject.SetActive(false);
        IsActive = false;
    }

    public void FirstScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, FirstSceneUpdate);
    }

    public void FirstScene(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(0, sceneName, iSceneLoadEvent, FirstSceneUpdate);
    }

    private void FirstSceneUpdate()
    {
        switch (mode)
        {
            case 0:
                // Step 0 makes the overlay opaque and loads synchronously, step 1 fades the
                // overlay away over the new scene, and step 2 tears down.
                iSceneLoadEvent.LoadFirst();
                if (string.IsNullOrEmpty(sceneName))
                {
                    SceneManager.LoadScene(sceneBuildIndex, LoadSceneMode.Single);
                }
                else
                {
                    SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
                }
                mode++;
                break;
            case 1:
                if (iSceneLoadEvent.LoadEffectIn()) mode++;
                break;
            case 2:
                iSceneLoadEvent.LoadEnd();
                mode++;
                End();
                break;
        }
    }

    public void ChangeScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, ChangeSceneUpdate);
    }

    public void ChangeScene(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(0, sceneName, iSceneLoadEvent, ChangeSceneUpdate);
    }

    private void ChangeSceneUpdate()
    {
        switch (mode)
        {
            case 0:
                // The overlay starts transparent and darkens to opaque before the scene is loaded,
                // so the switch is hidden; step 2 waits on LoadEffectIdle, which FadeInOut
                // finishes at once, and step 3 clears the overlay.
                iSceneLoadEvent.LoadStart();
                mode++;
                break;
            case 1:
                if (iSceneLoadEvent.LoadEffectOut())
                {
                    if (string.IsNullOrEmpty(sceneName))
                    {
                        SceneManager.LoadScene(sceneBuildIndex, LoadSceneMode.Single);
                    }
                    else
                    {
                        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
                    }
                    mode++;
                }
                break;
            case 2:
                if (iSceneLoadEvent.LoadEffectIdle()) mode++;
                break;
            case 3:
                if (iSceneLoadEvent.LoadEffectIn()) mode++;
                break;
            case 4:
                iSceneLoadEvent.LoadEnd();
                mode++;
                End();
                break;
        }
    }

    public void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, ChangeSceneAsyncUpdate);
    }

    public void ChangeSceneAsync(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(0, sceneName, iSceneLoadEvent, ChangeSceneAsyncUpdate);
    }

    private void ChangeSceneAsyncUpdate()
    {
        switch (mode)
        {
            case 0:
                if (string.IsNullOrEmpty(sceneName))
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
                }
                else
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
                }
                // Holding activation keeps the loaded scene from replacing the current one while
                // the overlay is still darkening, and the load runs during the fade.
                asyncOperation.allowSceneActivation = false;
                iSceneLoadEvent.LoadStart();
                mode++;
                break;
            case 1:
                if (iSceneLoadEvent.LoadEffectOut()) mode++;
                break;
            case 2:
                iSceneLoadEvent.LoadEffectIdle();
                // With activation held, Unity stops progress at 0.9, so this value means loading
                // has finished apart from activation.
                if (asyncOperation.progress >= 0.9f)
                {
                    asyncOperation.allowSceneActivation = true;
                    mode++;
                }
                break;
            case 3:
                iSceneLoadEvent.LoadEffectIdle();
                // isDone turns true only once the new scene has been activated, and then the
                // overlay clears.
                if (asyncOperation.isDone) mode++;
                break;
            case 4:
                if (iSceneLoadEvent.LoadEffectIn()) mode++;
                break;
            case 5:
                iSceneLoadEvent.LoadEnd();
                mode++;
                End();
                break;
        }
    }
}
