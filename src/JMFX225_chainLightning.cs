/*
 * Plays a chain of lightning strikes over a list of positions, using child objects named
 * lightning_N and shock_N with N starting at 1. The first pass hides all MAX_NUM pairs and aims
 * each pair that has a position. The second pass shows the pairs one by one, NEXT_ACTIVE seconds
 * apart, and hands hiding callbacks to WaitCoroutine with LIGHTNING_LIFE and SHOCK_LIFE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Edelweiss.Coroutine;

public class JMFX225_chainLightning : MonoBehaviour
{
    public float NEXT_ACTIVE = 0.5f;
    public float LIGHTNING_LIFE = 0.6f;
    public float SHOCK_LIFE = 0.8f;
    public int MAX_NUM = 3;

    public void Play(List<Vector3> _position)
    {
        Util.StartSafeCoroutine(this, coPlay(_position));
    }

    public IEnumerator coPlay(List<Vector3> _position)
    {

        for (int i = 0; i < MAX_NUM; i++)
        {
            int id = i + 1;

            GameObject lightning = transform.Find("lightning_" + id).gameObject;
            GameObject shock = transform.Find("shock_" + id).gameObject;

            lightning.SetActive(false);
            shock.SetActive(false);

            // Pairs without a position stay hidden and keep their old aim.
            if (i < _position.Count)
            {
                Vector3 position = _position[i];

                // Later bolts run between the previous position and the current one, both raised
                // by 1 on y. The first bolt drops from 15 units above its own position.
                if (i > 0)
                {
                    Vector3 prevPosition = _position[i - 1];
                    lightning.GetComponent<JMLightningAnimation>().startPos = new Vector3(prevPosition.x, prevPosition.y + 1, prevPosition.z);
                    lightning.GetComponent<JMLightningAnimation>().endPos = new Vector3(position.x, position.y + 1, position.z);
                    shock.transform.position = position;
                }
                else
                {
                    lightning.GetComponent<JMLightningAnimation>().startPos = new Vector3(position.x, position.y + 15, position.z);
                    lightning.GetComponent<JMLightningAnimation>().endPos = position;
                    shock.transform.position = position;
                }
            }
        }

        // This loop runs over the positions, not over MAX_NUM, so each position needs a matching
        // lightning_N and shock_N child.
        for (int i = 0; i < _position.Count; i++)
        {
            int id = i + 1;

            transform.Find("lightning_" + id).gameObject.SetActive(true);
            transform.Find("shock_" + id).gameObject.SetActive(true);

            // id is declared inside the loop, so each callback keeps its own number instead of the
            // last one.
            this.WaitCoroutine(LIGHTNING_LIFE, () =>
            {
                transform.Find("lightning_" + id).gameObject.SetActive(false);
            });

            this.WaitCoroutine(SHOCK_LIFE, () =>
            {
                transform.Find("shock_" + id).gameObject.SetActive(false);
            }); ;

            yield return new WaitForSeconds(NEXT_ACTIVE);
        }
    }
}
