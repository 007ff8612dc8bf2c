using UnityEngine;

/// <summary>
/// Receives animation event callbacks by name; every handler is empty, so the events are consumed
/// with no effect.
/// </summary>
public class AniEventTrans : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        
	}

	void CheckAttack(){
		
	}

    void AttackEffect(int id)
    {
        
    }

	void PlaySound( string str )
	{
        
	}

	void ApplySkill()
	{
        
	}
}
