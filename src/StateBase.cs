/*
 * Wraps a SimpleFSM in a MonoBehaviour: each frame runs the overridable PreUpdate hook and then
 * ticks the FSM. SetState also keeps the state name in currnetState.
 */
using UnityEngine;


public class StateBase : MonoBehaviour
{
    public string currnetState = string.Empty;
    protected SimpleFSM m_FSM = new SimpleFSM();

	void Start () 
	{
	}
	
    protected virtual void PreUpdate()
    {
    }

	void Update () 
	{
        PreUpdate();
        m_FSM.Update();
	}
	
    public void SetState(string state)
    {
        currnetState = state;
        m_FSM.SetState(state);
    }
    public void IncSubState()
    {
        m_FSM.IncSubState();
    }

    public string GetState()
    {
        return m_FSM.GetState();
    }
}
