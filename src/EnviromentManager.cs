using System.Collections.Generic;
using UnityEngine;

public class EnviromentManager : MonoBehaviour
{
    /// <summary>
    /// Public fields let Unity serialize these lists and edit them in the Inspector.
    /// </summary>
    public List<Transform> AvailablePlatforms;
    public List<Transform> PlatformsInUse;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
