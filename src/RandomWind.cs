/*
 * Each frame sets every SpringManager bone's springForce to a sideways x push from time-based
 * Perlin noise scaled by 0.005, or to zero when isChecked is false.
 */
using UnityEngine;

public class RandomWind : MonoBehaviour
{

    SpringBone[] springBones;

    bool isChecked = true;

    // Use this for initialization
    void Start()
    {

        springBones = GetComponent<SpringManager>().springBones;

    }

    // Update is called once per frame
    void Update()
    {

        var windForce = Vector3.zero;

        if (isChecked)
        {

            windForce = new Vector3(Mathf.PerlinNoise(Time.time, 0) * 0.005f, 0, 0);

        }

        for (var i = 0; i < springBones.Length; i++)
        {
            springBones[i].springForce = windForce;
        }

    }

}
