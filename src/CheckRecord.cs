using UnityEngine;
using UnityEngine.UI;

public class CheckRecord : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Returns this so creation can be chained with other calls.
    /// </summary>
    public CheckRecord Init()
    {
        return this;
    }

    public void Create()
    {

    }
}
