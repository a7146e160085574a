/*
 * Animates six light meshes as a chase: each tick resets all of them to the first material, then
 * gives one light the second material and the next light the third. RedLights and YellowLights
 * swap the material list, which takes effect on the next tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOShip : MonoBehaviour
{
    private List<MeshRenderer> lights = new List<MeshRenderer>();

    public List<Material> lightMaterials;
    public float lightSpeed;

    public List<Material> yellowLights = new List<Material>();
    public List<Material> redLights = new List<Material>();

    private void Awake()
    {
        lights.Add(transform.Find("Light1").GetComponent<MeshRenderer>());
        lights.Add(transform.Find("Light2").GetComponent<MeshRenderer>());
        lights.Add(transform.Find("Light3").GetComponent<MeshRenderer>());
        lights.Add(transform.Find("Light4").GetComponent<MeshRenderer>());
        lights.Add(transform.Find("Light5").GetComponent<MeshRenderer>());
        lights.Add(transform.Find("Light6").GetComponent<MeshRenderer>());
    }

    private void OnEnable()
    {
        YellowLights();
        StartCoroutine(spinLights());
    }

    public void RedLights()
    {
        lightMaterials = redLights;
    }

    public void YellowLights()
    {
        lightMaterials = yellowLights;
    }

    IEnumerator spinLights()
    {
        int step = 0;
        while (gameObject.activeInHierarchy)
        {
            foreach (var light in lights)
            {
                light.sharedMaterial = lightMaterials[0];
            }
            // At step 5, Light6 gets the second material and Light1 the third, wrapping around;
            // the material list needs at least three entries.
            lights[step % lights.Count].sharedMaterial = lightMaterials[1];
            step += 1;
            lights[step % lights.Count].sharedMaterial = lightMaterials[2];
            // lightSpeed is ticks per second: 4 gives 0.25 s.
            yield return new WaitForSeconds(1.0f / lightSpeed);
        }
    }
}
