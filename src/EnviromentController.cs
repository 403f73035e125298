/*
 * Keeps a ring of environment segments and a pulsing glow material. Every frame, Update blends the
 * glow color toward the next palette entry and ping-pongs its emission. SetEnvPosition moves the
 * front segment 340 units past the current last one and randomizes which of its three variants is
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnviromentController : MonoBehaviour
{
    public static EnviromentController Instance;
    public List<Transform> EnvList;
    Transform aux;

    public Material envLight;
    public Color[] color;
    private float emission;
    private Color baseColor, finalColor;
    public float speed;

    int colorIndex = 0;

    //gradient
    float startTime;
    float lastT;
    public float timeToChangeColor = 5f;
    public float floor = .3f;
    int j = 1;
    public float ceiling = 1f;

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        startTime = Time.time;
    }

    #region Light
    // Update is called once per frame
    void Update () {
        EnviromentLight();
    }

    public void EnviromentLight()
    {
        lastT = Time.time - startTime;
        if (lastT > timeToChangeColor)
        {
            // The index wraps modulo 10, so color must hold at least ten entries.
            colorIndex = (colorIndex + 1) % 10;
            j *= -1;
            startTime = Time.time;
        }

        // lastT counts seconds and Color.Lerp clamps t to 0–1. Each blend therefore finishes one
        // second after a switch and then holds until timeToChangeColor elapses.
        baseColor = Color.Lerp(color[colorIndex], color[(colorIndex + 1) % 10], lastT);

        // With the defaults, emission moves between 0.3 and 1.0, because PingPong runs over a
        // length of ceiling minus floor, which is 0.7.
        emission = floor + Mathf.PingPong(Time.time * speed, ceiling - floor);
        envLight.SetFloat("_MKGlowPower", emission);
        finalColor = baseColor * Mathf.LinearToGammaSpace(emission);

        envLight.SetColor("_MKGlowTexColor", finalColor);
    }
    #endregion


    private void RandomizeEnv(Transform env)
    {
        // A value from 0 to 99 taken modulo 3 selects child 0, 1 or 2 (34, 33 and 33 chances).
        // Exactly one of the three is left active.
        int num = Random.Range(0, 100);
        num %= 3;
        env.GetChild(num).gameObject.SetActive(true);
        env.GetChild((num + 1) % 3).gameObject.SetActive(false);
        env.GetChild((num + 2) % 3).gameObject.SetActive(false);
    }

    public void SetEnvPosition()
    {
        aux = EnvList[0];

        for (int i = 0; i < EnvList.Count -1; i++)
        {
            EnvList[i] = EnvList[i + 1];
        }

        EnvList[EnvList.Count - 1] = aux;

        // The recycled segment keeps its x and y and is placed 340 units ahead of the segment that
        // is now second to last.
        EnvList[EnvList.Count - 1].position = new Vector3(EnvList[EnvList.Count - 1].position.x, EnvList[EnvList.Count - 1].position.y, EnvList[EnvList.Count - 2].position.z + 340);
        RandomizeEnv(EnvList[EnvList.Count - 1]);
    }

    public int GetCurrentEnvNum()
    {
        return EnvList[0].GetComponentInChildren<EnvDetect>().myNum ;
    }
}
