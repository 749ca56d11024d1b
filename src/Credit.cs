/*
 * Shows the credits for five seconds, then a coroutine started in Start loads "Menu".
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Credit : MonoBehaviour {
	
	void Start () {
        StartCoroutine(LoadMainMenu());
    }
	
	void Update () {
		
	}
	IEnumerator LoadMainMenu() {
        yield return new WaitForSeconds(5);
		SceneManager.LoadScene ("Menu");
    }
}
