/*
 * Starts loading the Game scene asynchronously and spawns a centered loading label. While the load
 * runs, the label cycles each second through the localized Loading text followed by zero, one,
 * two, then three dots.
 */
using UnityEngine;

public class LoadingScript : MonoBehaviour {

    public tk2dTextMesh loadingTxt;
    private AsyncOperation async;
    float time;
    int state;

    public GameObject pfLoading;

    void Start() {
        time = 0;
        state = 0;
        Resources.UnloadUnusedAssets();
        async = Application.LoadLevelAsync("Game");

        GameObject loading = Instantiate(pfLoading, new Vector3(Screen.width / 2, Screen.height / 2, 0), Quaternion.identity) as GameObject;
        loadingTxt = loading.GetComponentInChildren<tk2dTextMesh>();
        loadingTxt.text = TextManager.GetText("Loading");
    }

	void Update () {
        if (!async.isDone) {
            time += Time.deltaTime;
            if (time > 1) {
                switch (state) {
                    case 0:
                        loadingTxt.text = TextManager.GetText("Loading");
                        break;
                    case 1:
                        loadingTxt.text = TextManager.GetText("Loading")+".";
                        break;
                    case 2:
                        loadingTxt.text = TextManager.GetText("Loading") + "..";
                        break;
                    case 3:
                        loadingTxt.text = TextManager.GetText("Loading") + "...";
                        break;
                }
                loadingTxt.Commit();
                ++state;
                if (state > 3) {
                    state = 0;
                }
                // Subtracting one second instead of zeroing keeps the leftover time, so a frame
                // reaching 1.2 s carries 0.2 s into the next cycle.
                --time;
            }
        }
	
	}
}
