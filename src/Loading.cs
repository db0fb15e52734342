/*
 * After waiting half a second, loads the Gameplay scene asynchronously and fills a progress image
 * until loading is done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(loadGameplay());
    }
    IEnumerator loadGameplay()
    {
        yield return new WaitForSeconds(0.5f);
        AsyncOperation async = SceneManager.LoadSceneAsync("Gameplay");
        while (!async.isDone)
        {
            // Unity reports progress only up to 0.9 before scene activation, so dividing by 0.9
            // lets the bar reach full.
            gameObject.transform.GetChild(1).GetChild(0).GetComponent<Image>().fillAmount = async.progress / 0.9f;
            yield return null;
        }
    }
}
