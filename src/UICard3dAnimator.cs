/*
 * Moves a 2D card UI into a 3D animated holder in the world and plays a throw or tactic animation
 * on it. InitOnce caches the root and animator, hides the root's own mesh, collider and
 * placeholder image, and records the depth offset. PlayAnimation calls Setup to position the
 * holder and reparent the card, picks an animator trigger from the card owner and the tactic
 * flags, and returns the length of the clip being entered. HideUI simply deactivates the holder.
 */
using UnityEngine;

using TBL;

public class UICard3dAnimator : MonoBehaviour {

    [SerializeField]
    private Transform m_Root;

    [SerializeField]
    private Animator m_animator;

    private Vector3 m_3dCardScale;

    /// <summary>
    /// Captured from the initial local z in InitOnce; only its magnitude is used when placing the
    /// card.
    /// </summary>
    [SerializeField]
    private float                   m_offset_z;

    private bool                    is_inited = false;

    /// <summary>
    /// For every tactic combination the local and opponent constants hold the same trigger string.
    /// </summary>
    private struct STATE_NAME
    {
        public const string card_3D_throw_mine = "3d_throw";
        public const string card_3D_throw_opponents = "3d_throw";
        public const string card_3D_enhancedTactic_mine = "3d_enhancedTactic";
        public const string card_3D_enhancedTactic_opponents = "3d_enhancedTactic";
        public const string card_3D_divinedTactic_mine = "3d_divinedTactic";
        public const string card_3D_divinedTactic_opponents = "3d_divinedTactic";
        public const string card_3D_divinedEnhanced_mine = "3d_enhancedAndDivinedTactic";
        public const string card_3D_divinedEnhanced_opponents = "3d_enhancedAndDivinedTactic";
    }

    public void InitOnce()
    {
        if (is_inited) return;

        // The root transform and the Animator come from the same child object.
        m_Root = transform.FindChild<Transform>("root");
        m_animator = transform.FindChild<Animator>("root");

        MeshRenderer mr = m_Root.GetComponent<MeshRenderer>();
        if (mr != null) mr.enabled = false;

        BoxCollider col = m_Root.GetComponent<BoxCollider>();
        if (col != null) col.enabled = false;

        gameObject.SetActive(true);

        // Read before Setup moves the object, so the prefab's depth offset is the one recorded.
        m_offset_z = transform.localPosition.z;

        float _factor = TableUtil.DefineCard.Card3d_Scale_Factor;
        m_3dCardScale = new Vector3(_factor, _factor, _factor);
        
        Transform card3d = transform.Find("root/image");
        if (card3d != null) {
            card3d.gameObject.SetActive(false);
        }

        is_inited = true;
    }

    public float PlayAnimation(int _team, UICardBase_N _ui_card, Vector3 _targetPosition, bool _isEnhancedTactic, bool _isDivinedTactic)
    {
        // Returns 0 without doing anything when no animator is set. The caller can treat that as
        // no delay.
        if (m_animator == null)
            return 0f;

        InitOnce();

        gameObject.SetActive(true);

        Setup(_team, _ui_card, _targetPosition);

        string state = string.Empty;

        // Both flags together take precedence; otherwise enhanced wins over divined, and the plain
        // throw is the default.
        if (BattlenetController.Instance.IsLocalUser(_team))
        {
            if (_isEnhancedTactic && _isDivinedTactic)
                state = STATE_NAME.card_3D_divinedEnhanced_mine;
            else if (_isEnhancedTactic)
                state = STATE_NAME.card_3D_enhancedTactic_mine;
            else if (_isDivinedTactic)
                state = STATE_NAME.card_3D_divinedTactic_mine;
            else
                state = STATE_NAME.card_3D_throw_mine;
        }
        else
        {
            if (_isEnhancedTactic && _isDivinedTactic)
                state = STATE_NAME.card_3D_divinedEnhanced_opponents;
            else if (_isEnhancedTactic)
                state = STATE_NAME.card_3D_enhancedTactic_opponents;
            else if (_isDivinedTactic)
                state = STATE_NAME.card_3D_divinedTactic_opponents;
            else
                state = STATE_NAME.card_3D_throw_opponents;
        }
        m_animator.enabled = true;
        m_animator.SetTrigger(state.ToString());
        // 카드 움직임 동기화를 위해 강제 화면 갱신
        m_animator.Update(0f);

        float animLength = 0;
        // After the forced update, the next clip info describes the transition the trigger
        // started. The animation length is that clip's length, or 0 if no transition is reported.
        var animationInfoList = m_animator.GetNextAnimatorClipInfo(0);
        if (animationInfoList != null && animationInfoList.Length > 0)
        {
            animLength = animationInfoList[0].clip.length;
        }

        return animLength;
    }

    private void Setup(int _team, UICardBase_N _ui_card, Vector3 _targetPosition)
    {
        if (_ui_card == null) return;

        Camera worldCamera = SoulzMain.Instance.GetWorldCamera();
        if (worldCamera == null) return;

        // Rotation is reset first, so forward is world +Z when the camera-side test runs.
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        Vector3 forward = transform.TransformDirection(Vector3.forward);
        Vector3 dir_to_cam = worldCamera.transform.position - transform.position;
        float adjust_z = 0;
        // The sign follows which side of the holder the camera is on, so the card is always pushed
        // toward the camera by the offset magnitude.
        if (Vector3.Dot(forward, dir_to_cam) > 0)
            adjust_z = Mathf.Abs(m_offset_z) * 1.0f;
        else
            adjust_z = Mathf.Abs(m_offset_z) * -1.0f;

        Vector3 pos = _targetPosition;
        pos.z += adjust_z;
        transform.position = pos;

        RectTransform rt = XExtentions.GetRectTransform(_ui_card.gameObject);
        UIUtil.SetAnchor(rt, UIUtil.eAnchor.Center);
        rt.pivot = new Vector2(0.5f, 0.5f);

        // Buttons on the card are disabled so the card cannot be clicked while it is in the 3D
        // view.
        UISoulzButton[] buttons = _ui_card.GetComponentsInChildren<UISoulzButton>();
        foreach (UISoulzButton button in buttons)
        {
            button.enabled = false;
        }

        // Reparenting with worldPositionStays false, followed by resetting the local transform,
        // snaps the card to the root's origin at the configured 3D scale.
        _ui_card.transform.SetParent(m_Root, false);
        _ui_card.transform.localScale = m_3dCardScale;
        XExtentions.GetRectTransform(_ui_card.gameObject).anchoredPosition = Vector3.zero;
        _ui_card.transform.localPosition = Vector3.zero;
        _ui_card.transform.localRotation = Quaternion.identity;
        BillboardY_AlignWith_WorldMgr.UpdateProcess(_ui_card.transform, 0f);
        // The card and all its children are moved to the Default layer so the world camera can
        // render them.
        Util.ChangeLayersRecursively(_ui_card.transform, LayerType.Default);
    }

    public void HideUI()
    {
        // Only deactivates the holder; the card stays parented under m_Root.
        gameObject.SetActive(false);
    }
}
