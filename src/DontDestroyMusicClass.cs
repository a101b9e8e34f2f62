/*
 * Shows the machine's IPv4 address each time the object is enabled. On Awake it creates one
 * persistent copy of the music prefab that survives scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class DontDestroyMusicClass : MonoBehaviour {

    public static DontDestroyMusicClass Instance;
    string _ip;

    public Text IPTex;
    public GameObject MusicBk;
    public GameObject clone;

    /// <summary>
    /// Because this flag is static, later instances in reloaded scenes skip making a second copy.
    /// </summary>
    public static bool isHave = false;
    void Awake()
    {
        Instance = this;
        BackMain();
    }

    void Start () {
	    
	}
	public void OnEnable()
    {
        _ip = HttpManager.GetIP(ADDRESSFAM.IPv4);
        IPTex.text = _ip;

    }
    public void BackMain()
    {
        if (!isHave)
        {
            clone = GameObject.Instantiate(MusicBk, transform.position, transform.rotation);
            isHave = true;
            DontDestroyOnLoad (clone);
        }
    }
}
