/*
 * Test scene whose only action is a back button that loads "TitleScene" by name.
 */
using UnityEngine;

public class TubePlayerTestScene : MonoBehaviour {
    void Start() {
    }

    void Update() {
    }

    public void OnBack() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("TitleScene");
    }
}
