/*
 * Picks the first scene from saved data when the bootstrap singleton initialises.
 */
using UnityEngine.SceneManagement;

public class Bootstrap : SingletonMonoBehaviour<Bootstrap> {

    protected override void Init()
    {
        base.Init();

        // The checks run in order: no "sv" key goes to the dungeon, no job goes to Title, a saved
        // dungeon resumes it, and otherwise the UI scene loads.
        if (!ES2.Exists("sv"))
        {
            SceneManager.LoadScene(MagicNum.SceneDungeon);
        }
        else if (!ES2.Exists(SaveMgr.JOBID))
        {
            SceneManager.LoadScene("Title");
        }
        else if (ES2.Exists(SaveMgr.DUNGEON))
        {
            SceneManager.LoadScene(MagicNum.SceneDungeon);
        }
        else
        {
            SceneManager.LoadScene(MagicNum.SceneUI);
        }
    }
}
