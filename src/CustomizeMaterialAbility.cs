using System;
using System.Linq;
using UnityEngine;

public class CustomizeMaterialAbility : MonoBehaviour
{
	public int selectedAnimal;
	public Transform RootForFind;
	public SkinWithRoot[] skinsWithRoot;

	public Renderer[] renderers;

	[Serializable]
	public class SkinWithRoot
	{
		public string name;
		public int skinNumber;
		public Material[] materials;
	}

	private int totalObjects;

	// Use this for initialization
	public void Awake()
	{
		CheckRenderers();
	}

	private void CheckRenderers()
	{
		if (skinsWithRoot.Length > 0)
		{
			//Если указан объект, поиск рендереров ведется в зависимости от его наличия
			if (RootForFind != null)
				renderers = RootForFind.GetComponentsInChildren<Renderer>(true).Where(o => o as SkinnedMeshRenderer || o as MeshRenderer).ToArray();
			else
				renderers = this.GetComponentsInChildren<Renderer>(true).Where(o => o as SkinnedMeshRenderer || o as MeshRenderer).ToArray();

			totalObjects = skinsWithRoot[0].materials.Length;
		}
	}
	int selected = 0;

	public void Set(int selected = -1)
	{
		if (renderers == null)
		{
			CheckRenderers();
		}

		// Throws if skinsWithRoot was empty, since renderers then stays null.
		if (renderers.Length > 0)
		{
			if (selected == -1)
				selectedAnimal = PlayerPrefs.GetInt("idModel", 0);
			else
				selectedAnimal = selected;

			// Out-of-range skin indexes, including saved ones, fall back to skin 0.
			if (selectedAnimal < 0 || selectedAnimal >= skinsWithRoot.Length)
				selectedAnimal = 0;

			// Each renderer takes the skin's material of its own index; renderers beyond the list
			// take its last one, so a one-material skin covers them all.
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i])
					renderers[i].sharedMaterial = skinsWithRoot[selectedAnimal].materials[Mathf.Min(i, skinsWithRoot[selectedAnimal].materials.Length - 1)];
			}
		}
	}
}
