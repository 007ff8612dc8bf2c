/*
 * Overlays an effect on a card. Init finds the "Root" child, points every MeshAlphaFromCanvasGroup
 * below it at the card's root so alpha follows the card, and places the effect. LateUpdate then
 * keeps the effect at the card position plus offset. SetUseActive shows the effect only when the
 * card reports it usable at a given cost.
 */
using UnityEngine;

public class UICardEffect : MonoBehaviour {
    private Transform	m_This;
	private GameObject	m_root;

    public UICardBase_N m_Target;
    public Vector3 offset = Vector3.zero;

    //Target 타겟의 transform 위치로 이동시킨다.

    public void Init(UICardBase_N target, Vector3 offset)
    {
        m_This = this.transform;
		m_root = this.transform.Find ("Root").gameObject;
        m_Target = target;
        this.offset = offset;

		// 원본의 alpha값을 참조하게 한다.
		MeshAlphaFromCanvasGroup[] mafg = this.GetComponentsInChildren <MeshAlphaFromCanvasGroup>();
		for (int i=0; i<mafg.Length; ++i ) {
			mafg [i].SetFromTransform (target.m_root.transform);
		}

        this.UpdatePosition();
    }

    // Update is called once per frame
    public void UpdatePosition()
    {
        if ((m_This == null) || (m_Target == null))
        {
            // Hides itself when Init has not run or the card has been destroyed.
            gameObject.SetActive(false);
            return;
        }
		// Root mirrors the card root's visibility in the hierarchy, so the effect disappears with
		// a hidden card.
		m_root.SetActive (m_Target.m_root.activeInHierarchy);
        m_This.position = this.m_Target.transform.position + offset;

        this.gameObject.SetActive(true);

    }

    public void SetUseActive( int _cost )
    {
        if( m_Target != null )
        {
            this.UpdatePosition();

            // Once hidden here, LateUpdate stops running, so the effect stays hidden until
            // UpdatePosition or this method is called again.
            this.gameObject.SetActive(m_Target.IsUseActive(_cost));
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void LateUpdate()
    {
        this.UpdatePosition();
    }
}
