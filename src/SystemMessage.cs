/*
 * Shows system text messages as children of this object. CreateLabel loads the prefab on first
 * use, replaces any current message with identical text, and records the new one in objList.
 * Update prunes one destroyed entry per frame and hides the whole object once it has no children.
 * CreateLabel reactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SystemMessage : MonoBehaviour
{
    public GameObject labelPrefab;
    bool m_Inited = false;

    void InitOnce()
    {
        if (this.m_Inited)
            return;

        this.labelPrefab = AssetBundleManager.Instance.Load<GameObject>( AssetBundleType.ui, "UISystemMessage_comp");

        this.m_Inited = true;
    }

    void Update()
    {
        for (int i = 0; i < this.objList.Count; i++)
        {
            ObjectInfo objectInfo = objList[i];
            if (objectInfo.gameObject != null)
            {
                continue;
            }

            // Removing a struct matches by field values, so it removes the first entry equal to
            // the dead one; the break avoids further iteration on a changed list.
            objList.Remove(objectInfo);
            break;
        }

        // The check uses childCount, not objList, so any child keeps the panel visible.
        if(this.transform.childCount == 0 && this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }

    public GameObject CreateLabel(string str, Color color)
    {
        InitOnce();
        gameObject.SetActive(true);
        // Moving to the last sibling draws this panel above its siblings.
        this.transform.SetAsLastSibling();

        List<ObjectInfo> newObjList = new List<ObjectInfo>();
        foreach (ObjectInfo objInfo in objList)
        {
            // A message with the same text is destroyed before the new one is created, so
            // identical texts never stack.
            if (objInfo.message.Equals(str))
            {
                objInfo.ExplicitDestory();
            }
            else
            {
                newObjList.Add(objInfo);
            }
        }
        objList.Clear();
        objList.AddRange(newObjList);

        GameObject obj = Instantiate(labelPrefab) as GameObject;
        if (obj == null)
            return null;

        obj.SetActive(true);
        obj.transform.SetParent(this.transform, false);

        // The prefab must contain a child named "SystemTextPrefab" holding a Text component.
        Text text = obj.transform.Find("SystemTextPrefab").GetComponent<Text>();
        text.supportRichText = true;
        text.text = str;

        ObjectInfo messageObj = new ObjectInfo();
        messageObj.gameObject = obj;
        messageObj.message = str;

        objList.Add(messageObj);

        return obj;
    }

    public void Clear()
    {
        foreach (ObjectInfo objInfo in objList)
        {
            objInfo.ExplicitDestory();
        }
        objList.Clear();
    }

    List<ObjectInfo> objList = new List<ObjectInfo>();

    /// <summary>
    /// A struct held by value in the list; copies still share the same GameObject reference, so
    /// destroying through any copy works.
    /// </summary>
    public struct ObjectInfo
    {
        public GameObject gameObject;
        public string message;

        public void ExplicitDestory()
        {
            Util.DestoryGameObject( gameObject );
        }
    }
}
