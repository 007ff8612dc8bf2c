/*
 * Runs a string-keyed state machine. AddState registers a delegate per state, and SetState picks
 * the current one and resets the sub-state counter to 0. Each Update call, made by the owner
 * because this is a plain class, invokes the current state's delegate. The sub-state counter lets
 * a state step through phases.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleFSM {

    public delegate void vDelegate();

    string               m_strState      =  null;
    int                  m_iSubState     =  0;
    
    private Dictionary<string , vDelegate> m_dicState = new Dictionary<string , vDelegate>();
        
	public void            SetState( string state )
    {
        m_strState  =  state;
        m_iSubState =  0;
    }

    public string          GetState()
    {
        return  m_strState;
    }

    public int             GetSubState()
    {
        return  m_iSubState;
    }

    public void            IncSubState()
    {
        m_iSubState ++;
    }

    public void            SetSubState( int iSubState )
    {
        m_iSubState  =  iSubState;
    }

    public void            AddState( string state , vDelegate dg )
    {
        vDelegate  dg_phase     =  null;
        if( m_dicState.TryGetValue( state, out dg_phase ) )
        {
            dg_phase  =  dg;
        }
        else
        {
            m_dicState.Add( state , dg );
        }
    }

    public void            Update()
    {
        // A null or unregistered state does nothing.
        if (GetState() != null && m_dicState.ContainsKey(GetState()))
        {
            m_dicState[GetState()]();
        }
    }

}
