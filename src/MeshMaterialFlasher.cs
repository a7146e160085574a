/*
 * Flashes a mesh by swapping materials. Flash replaces either the single assigned renderer's
 * material or every child renderer's material with materials[index], saving the old ones. Update
 * restores them once the given time has passed. A flash requested while one is running is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshMaterialFlasher : MonoBehaviour
{
    public MeshRenderer renderer;
    public List<Material> materials = new List<Material>();

    private List<MeshRenderer> renderers = new List<MeshRenderer>();
    private Material lastMaterial;
    private List<Material> lastMaterials = new List<Material>();
    private float flashFinish;
    private bool isFlashing;

    void Awake()
    {
        // Gathers the renderers and their starting materials once, keeping both lists
        // index-aligned for the restore loop. This includes a renderer on this object itself.
        foreach (var childRenderer in GetComponentsInChildren<MeshRenderer>()) {
            if (childRenderer != null) {
                renderers.Add(childRenderer);
                lastMaterials.Add(childRenderer.material);
            }
        }
    }

    void Update()
    {
        if (isFlashing && Time.time > flashFinish) {
            if (renderer != null) {
                renderer.material = lastMaterial;
            } else {
                for (int i = 0; i < renderers.Count; i++) {
                    renderers[i].material = lastMaterials[i];
                }
            }
            isFlashing = false;
        }
    }

    public void Flash(int index, float time)
    {
        if (isFlashing) {
            return;
        }
        if (renderer != null) {
            lastMaterial = renderer.material;
            renderer.material = materials[index];
        } else {
            for (int i = 0; i < renderers.Count; i++) {
                lastMaterials[i] = renderers[i].material;
                renderers[i].material = materials[index];
            }
        }
        isFlashing = true;
        flashFinish = Time.time + time;
    }
}
