/*
 * Spawns text labels from a prefab above target objects and tracks them in a list. Each label gets
 * an AutoDestory with fLife 1.5. Update drops entries whose objects are gone, and Clear destroys
 * every tracked label.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LabelBoard : SingletonDestroy<LabelBoard>
{
    public GameObject labelPrefab;
    List<GameObject> objList = new List<GameObject>();

    void Update()
    {
        foreach (GameObject obj in objList)
        {
            if (obj == null)
            {
                // Unity's == reports destroyed objects as null. Only one is removed per frame, and
                // the break is required because changing a list during foreach throws.
                objList.Remove(obj);
                break;
            }
        }
    }

    public GameObject CreateLabel(string str, GameObject target, float offsetY, Color color)
    {
        GameObject obj = Instantiate(labelPrefab) as GameObject;
        obj.transform.SetParent(transform, false);
        // Placed offsetY world units above the target once; the label does not follow it
        // afterward.
        obj.transform.position = target.transform.position + Vector3.up * offsetY;

        obj.AddComponent<AutoDestory>().fLife = 1.5f;

        obj.transform.GetComponent<Text>().color = color;
        obj.transform.GetComponent<Text>().text = str;

        objList.Add(obj);
        return obj;
    }

    public void Clear()
    {
        foreach (GameObject obj in objList)
        {
            Destroy(obj);
        }
        objList.Clear();
    }
}
