/*
 * Declares Save, Load and Unity update hooks, all with empty bodies.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour
{


    void Start()
    {

    }

    void Update()
    {

    }
    public void Save()
    {
      
    }
    public void Load()
    {
    }
}
