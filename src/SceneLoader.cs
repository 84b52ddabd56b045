/*
 * Static wrappers around Unity's SceneManager that load scenes, additively by default when async,
 * and unload them only if they are loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
	public static bool BattleSceneIsLoading = false;

    public static void LoadScene(string _sceneName)
    {
        SceneManager.LoadScene(_sceneName);
    }

    public static AsyncOperation LoadSceneAsync(string _sceneName, LoadSceneMode _mode = LoadSceneMode.Additive)
    {
		return SceneManager.LoadSceneAsync(_sceneName, _mode);
    }

    /// <summary>
    /// Unloads both the plain name and the name with the key appended; with key "_1", both "Level"
    /// and "Level_1" are tried, and either may be absent.
    /// </summary>
    public static void UnloadScene(string _sceneName, string _sceneKey)
    {
        UnloadIfExists(_sceneName);
        UnloadIfExists(_sceneName + _sceneKey);
    }

    public static void UnloadScene(string _sceneName)
    {
        UnloadIfExists(_sceneName);
    }

    private static AsyncOperation UnloadIfExists(string _sceneName)
    {
        if (SceneManager.GetSceneByName(_sceneName).isLoaded)
        {
            return SceneManager.UnloadSceneAsync(_sceneName);
        }
        return null;
    }
}
