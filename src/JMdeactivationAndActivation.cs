using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// For each key "0" up to number - 1, a press deactivates deactiveObj at that index and activates
/// activeObj at the same index. Each array is bounds-checked on its own, so the two arrays may have
/// different lengths.
/// </summary>
public class JMdeactivationAndActivation : MonoBehaviour
{
	public int number;
	public GameObject[] deactiveObj;
	public GameObject[] activeObj;

	private void Start()
	{
	}

	private void Update()
	{
		for (int i = 0; i < number; i++)
		{
			string keyName = i.ToString();
			if (Input.GetKeyDown(keyName))
			{
				if (i < deactiveObj.Length)
				{
					deactiveObj[i].SetActive(false);
				}
				if (i < activeObj.Length)
				{
					activeObj[i].SetActive(true);
				}
			}
		}
	}
}
