/*
 * Root of the gameplay scene. It publishes itself as the static I, creates the loading panel and
 * the Runner on Awake, and hides the banner on Start. LoadPlay loads the scene by this class's
 * name, so the scene name and the class name must match.
 */
using UnityEngine;

public class PlayScene : MonoBehaviour {
    public static PlayScene I { get; private set; }
    [SerializeField] GameObject env;
    [SerializeField] GameObject[] envList;

    void Awake() {
        I= this;
        LoadingPanel.Create();
        Runner.Create();
    }

    void Start() {
        AdManagerAppLovin.BannerHide();
    }

    void Update() {
    }

    public static void LoadPlay() {
        UnityEngine.SceneManagement.SceneManager.LoadScene(nameof(PlayScene));
    }
}
