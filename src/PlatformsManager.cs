/*
 * Lays out a recycled row of platform transforms along the z axis and gives each a type, a firefly
 * and a scale. Awake publishes the static Instance and places every platform after the first two.
 * GetNextPlatform then rotates the list one step and moves a platform ahead of the rest. Both
 * paths pick the type by the same weighted draw over Weights, which NewWeights shifts.
 * GetNextPlatform may also drop a pooled piranha into wide gaps.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PlatformsManager : MonoBehaviour
{
    #region High Level Constants
    public float MaxLength = 10f;

    public float MinLength = 20f;

    public float MaxWidth = 9f;

    public float MinWidth = -9f;

    public float MaxPlatformScale = 2f;

    public float MinPlatformScale = 3f;

    public float PlatformPosition = -8.49f;

    public float MinDistanceBetweenPlatforms = 30f;

    public int levelRate = 10;
    #endregion Constants

    #region Instance
    public static PlatformsManager Instance;
    #endregion Instance


    #region List
    public List<float> Weights;

    public List<Transform> platforms;

    public List<Material> matrials;

    public List<AnimationClip> clips;

    public List<Transform> piranahs;

    public float piranahWeight;
    #endregion List


    #region Private Members
    private Transform t;

    private Transform previous;
    #endregion
  
    void Awake ()
    {

        Instance = this;
        GenerateFirstPlatformes();

    }
    void Start ()
    {

	}

    void GenerateFirstPlatformes()
    {


        // mynum numbers platforms from 1 in list order, and the first two keep their scene
        // positions as the starting anchor.
        int index = 1;
        platforms[0].GetComponent<LandingScript>().mynum = index;
        index++;
        platforms[index - 1].GetComponent<LandingScript>().mynum = index;
        previous = platforms[index - 1];
        // GetRange(2, Count - 2) covers every remaining element, and each gets mynum equal to its
        // list position plus one, so platforms[index - 2] is the platform just before t.
        foreach(Transform t in platforms.GetRange(index,platforms.Count-2))
        {

            index++;
            t.GetComponent<LandingScript>().mynum = index;
            float z = Random.Range(MinLength, MaxLength);


            t.position = new Vector3(Random.Range(MinWidth, MaxWidth),PlatformPosition
                , previous.position.z + z);


            t.position = new Vector3(Random.Range(MinWidth, MaxWidth),PlatformPosition
             , previous.position.z + z);
            previous = t;
            // With levelRate 10, the platforms numbered 10, 20, 30 and so on shift the weights
            // before their own type is drawn.
            if (index % levelRate == 0)
            {
                NewWeights();
            }

            int type = 0;
            int index1 = 0;
            float currentMax = -1;

            // Each weight is scaled by a uniform random value and the largest product wins; with
            // Weights 60 and 20, draws 0.5 and 0.9 give 30 and 18, choosing type 0.
            foreach (float f in Weights)
            {
                float RandomValue = f * Random.Range(0f, 1f);
                if (RandomValue > currentMax)
                {
                    currentMax = RandomValue;
                    type = index1;
                }
                index1++;
            }
            // x is 1 only when the previous platform is UpDown and its animation clip is named
            // UPDOWN.
            int x = 0;
            if (platforms[index - 2].GetComponent<LandingScript>().myType
    == PlatformType.UpDown)
            {
                if (platforms[index - 2].GetChild(0).GetComponent<Animation>().clip.name == "UPDOWN")
                {
                    x = 1;
                }
                else
                {
                    x = 0;
                }

            }
            else
            {
                x = 0;
            }

            t.GetComponent<LandingScript>().SetType(type,x);

            // A firefly gets even odds only when the previous platform has none, so two neighbours
            // never both get one here.
            if (!platforms[index - 2].Find("FireFly").gameObject.activeSelf)
            {
                t.Find("FireFly").gameObject.SetActive(GetFireFly());
            }
            else
            {
                t.Find("FireFly").gameObject.SetActive(false);
            }

            float Scale = Random.Range(MinPlatformScale, MaxPlatformScale);
            t.GetChild(0).localScale = new Vector3(Scale, 2f, Scale);
        }
    }
    bool GetFireFly()
    {

        return Random.Range(0, 2) == 1 ? true:false;
    }
    /// <summary>
    /// Needs at least four weights. The first drops by 10 but not below 50 (75 becomes 65, 55
    /// becomes 50), and the rest rise, capped at 50 (40 plus 15 becomes 50).
    /// </summary>
    public void NewWeights()
    {
        Weights[0] = Weights[0]-10f <= 50 ? 50 : Weights[0] -10f;
        Weights[1] = Weights[1] + 15 <= 50 ? Weights[1] + 15 : 50;
        Weights[2] = Weights[2] + 5 <= 50 ? Weights[2] + 5 : 50;
        Weights[3] = Weights[3] + 5 <= 50 ? Weights[3] + 5 : 50;
        piranahWeight = piranahWeight + 5 <= 50 ? piranahWeight + 5 : 50;
    }
    public Transform GetNextPlatform()
    {
        int type = 0;
        int index = 0;
        float currentMax = -1;

        foreach (float f in Weights)
        {
            float RandomValue = f * Random.Range(0f, 1f);
            if (RandomValue > currentMax)
            {
                currentMax = RandomValue;
                type = index;
            }
            index++;
        }
        int x = 0;
        // Type and x are applied to the second-to-last platform before the list rotates, so
        // afterwards it sits third from the end.
        if (platforms[platforms.Count - 3].GetComponent<LandingScript>().myType
            == PlatformType.UpDown) {
            if (platforms[platforms.Count - 3].GetChild(0).GetComponent<Animation>().clip.name == "UPDOWN")
            {
                x = 1;
            }
            else
            {
                x = 0;
            }

        }
        else
        {
            x = 0;
        }


        platforms[platforms.Count - 2].GetComponent<LandingScript>().SetType(type,x);

            if (!platforms[platforms.Count-3].Find("FireFly").gameObject.activeSelf)
            {
                platforms[platforms.Count - 2].Find("FireFly").gameObject.SetActive(Random.Range(0, 2) == 1 ? true : false);
            }
            else
            {
                platforms[platforms.Count - 2].Find("FireFly").gameObject.SetActive(false);
            }
        // Rotates left by one, so the front platform moves to the last slot.
        t = platforms[0];
        for (int i = 0; i < platforms.Count - 1; i++)
        {
            platforms[i] = platforms[i + 1];
        }
        platforms[platforms.Count - 1] = t;
        platforms[platforms.Count - 2].GetComponent<Rigidbody>().useGravity = false;
        platforms[platforms.Count - 2].GetComponent<Rigidbody>().isKinematic = true;
        float z =  Random.Range(MinLength,MaxLength);
        platforms[platforms.Count - 2].position = new Vector3(Random.Range(MinWidth,MaxWidth),PlatformPosition,
            platforms[platforms.Count - 3].position.z + z);

        // Only gaps wider than MinDistanceBetweenPlatforms qualify; weight 10 with rand 0.9 and
        // rand2 0.05 compares 9 against 4.5 and spawns.
        if (z > MinDistanceBetweenPlatforms)
        {
            float rand = Random.Range(0f, 1);
            float rand2 = Random.Range(0f, 1f);

            if (rand * piranahWeight > rand2 * (100 - piranahWeight))
            {
                // Reuses the first inactive piranha, and none is placed if all are active. It is
                // centred in z between the two platforms, then piranahWeight halves rounding up
                // (25 becomes 13).
                Transform p = piranahs.Find(piranah => !piranah.gameObject.activeSelf);

                if (p!=null)
                {
                    p.gameObject.SetActive(true);
                    p.position = new Vector3(p.transform.position.x, p.transform.position.y,
                       (platforms[platforms.Count - 3].position.z + platforms[platforms.Count - 2].position.z) / 2);
                    piranahWeight = Mathf.Ceil(piranahWeight/2);

                }
                
            }
        }

        float scale = Random.Range(MinPlatformScale, MaxPlatformScale);
        platforms[platforms.Count - 2].GetChild(0).localScale = new Vector3(scale, 2f, scale);

        // Returns the fifth child of the first child of the new front platform.
        return platforms[0].GetChild(0).GetChild(4);
    }
    void Update ()
    {
		
	}
}
