using UnityEngine;

public class JMRunOtherScriptTest : MonoBehaviour
{
    public JMSpinCoin script;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unity calls this when particles collide; script must be assigned.
    /// </summary>
    void OnParticleCollision()
    {

        script.Play();
    }
}
