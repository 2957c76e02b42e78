/*
 * On Awake, gives the skinned mesh the material RandomItem picks from materials; this is skipped
 * when the list is empty or no renderer is set.
 */
using UnityEngine;

public class SnakesChangeSkin : MonoBehaviour
{
    public SkinnedMeshRenderer smr;
    public Material[] materials;

    void Awake()
    {
        if (materials.Length > 0 && smr)
            smr.material = materials.RandomItem();
    }
}
