using UnityEngine;
using System.Collections.Generic;

public class uGridGroupUtil : MonoBehaviour
{
	[SerializeField]
	private GameObject elementPrefab;

	private List<GameObject> elements = new List<GameObject>();

	public int Count
	{
		get { return elements.Count; }
	}

	public GameObject AddElement()
	{
		GameObject element = Instantiate(elementPrefab) as GameObject;
		element.transform.SetParent(transform, false);
		element.SetActive(true);
		elements.Add(element);
		return element;
	}

	public GameObject GetElementAt(int index)
	{
		return elements[index];
	}

	public void Clear()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			Destroy(elements[i]);
		}
		elements.Clear();
	}
}
