/*
 * Loads a scene by number when MessageHandler delivers an OpenScene message. SceneActive casts the
 * message, ChangeScene maps ids 0 to 11 to scene names, and BLManager.Instance.ClearCmd is called
 * afterwards.
 */
using UnityEngine;

public class SceneGroup : MonoBehaviour
{
    void Start()
    {
        MessageHandler.Instance.OnMsg += SceneActive;
    }

    void Update()
    {

    }

    public void SceneActive(BluethParams p)
    {
        Debug.LogError("SceneActive:" + p.Type);
        switch (p.Type)
        {
            case Command.OpenScene:
                // The cast requires the message to be a BluethParamsOpenScene whose Type is
                // OpenScene.
                BluethParamsOpenScene bluethParamsOpenScene = (BluethParamsOpenScene)p;
                int sceneId = bluethParamsOpenScene.SceneId;
                ChangeScene(sceneId);
                // SceneManager.LoadScene finishes in a later frame, so this call runs while the
                // current scene is still loaded.
                BLManager.Instance.ClearCmd();
                break;
            case Command.Close:
                break;
        }
    }

    public void ChangeScene(int sceneId)
    {
        Debug.LogError("ChangeScene:" + sceneId);

        // Ids outside 0 to 11 match no case and load nothing. Each scene name must be in the
        // build's scene list, or LoadScene fails.
        switch (sceneId)
        {
            case 0://首页

                UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
                break;
            case 1://同影

                UnityEngine.SceneManagement.SceneManager.LoadScene("Same");
                break;
            case 2://视光

                UnityEngine.SceneManagement.SceneManager.LoadScene("1-1YanWei");
                break;
            case 3://调节

                UnityEngine.SceneManagement.SceneManager.LoadScene("Blend");
                break;
            case 4://立体

                UnityEngine.SceneManagement.SceneManager.LoadScene("litishi");
                break;
            case 5://互含

                UnityEngine.SceneManagement.SceneManager.LoadScene("Contrast");
                break;
            case 6://轮廓

                UnityEngine.SceneManagement.SceneManager.LoadScene("Outline");
                break;
            
            case 7://空间

                UnityEngine.SceneManagement.SceneManager.LoadScene("KongJian");
                break;
            
            case 8://精细

                UnityEngine.SceneManagement.SceneManager.LoadScene("JingXi");
                break;
            
            case 9://色觉

                UnityEngine.SceneManagement.SceneManager.LoadScene("SeJue");
                break;           
            
            case 10://对比

                UnityEngine.SceneManagement.SceneManager.LoadScene("Contrast2");
                break;
            
            case 11://大小

                UnityEngine.SceneManagement.SceneManager.LoadScene("Contrast4");
                break;
        }
    }
}
