/*
 * Records the chosen game mode in PublicVariables: the scene name to load, and GameMode 0 for
 * arena or 1 for bomb defusal. The chosen image turns white and the other grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectGameMode : MonoBehaviour
{
    public Image arenaImage;
    public Image bombImage;

    void Start()
    {
        
    }

    public void OnArenaClick()
    {
        arenaImage.color = Color.white;
        bombImage.color = Color.gray;
        PublicVariables.sceneToLoad = "ArenaScene";
        PublicVariables.GameMode = 0;
    }

    public void OnBombClick()
    {
        arenaImage.color = Color.gray;
        bombImage.color = Color.white;
        PublicVariables.sceneToLoad = "BombDefuseScene";
        PublicVariables.GameMode = 1;
    }
}
