/*
 * Loads the scene whose build index is passed to LoadScene.
 */
using UnityEngine;

public class LoadSceneDemo : MonoBehaviour
{
    public void LoadScene(int levelNumber)
    {
        Application.LoadLevel(levelNumber);
    }
}
