/*
 * A component whose methods all have empty bodies, so calling Inc or Dec has no effect.
 */
using UnityEngine;
using GameDefine;

public class LabelChange : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}

	public void Inc()
	{
	}
	
	public void Dec()
	{	
	}

}
