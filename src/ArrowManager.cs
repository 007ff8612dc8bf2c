/*
 * Keeps the drag arrows shown for pawns and cards: a fixed set of pawn arrows (move, attack,
 * forbidden) with a dark marker at the arrow's end, two indicator arrows made on first request,
 * one card-throw arrow, and pools of reusable send arrows. Each pawn-arrow method first calls
 * InitPawnArrow, so the set is built on first use, and on mobile only once the effects bundle has
 * loaded. A drag runs StartPawnArrow, then MovePawnTarget as the pointer moves, ShowPawnArrow to
 * pick the visible mode, and HidePawnArrow at the end. Update moves the end points of the pawn
 * indicator and active card send arrows each frame, and HideArrowAll hides every arrow made so
 * far.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ArrowManager : MonoBehaviour
{
    /// <summary>
    /// Once built, it holds one arrow for each of Move, Attack and Forbidden; until then it is
    /// empty.
    /// </summary>
    private Dictionary<eArrow, ArrowPawn> m_pawnArrows = new Dictionary<eArrow, ArrowPawn>();
    /// <summary>
    /// Follows the move arrow's end point and is shown only in Forbidden mode.
    /// </summary>
    private Transform m_pawnArrowForbidden = null; //어두운색 짜리
    private ArrowPawn m_indicatorPawn = null;
    private ArrowCard m_indicatorCard = null;
    private ArrowCard m_cardArrow = null;
    /// <summary>
    /// Send-arrow pools, one per send type; an entry whose own active flag is off counts as free,
    /// and nothing here removes entries.
    /// </summary>
    private List<ArrowPawn> m_sendArrow_Attack = new List<ArrowPawn>();
    private List<ArrowPawn> m_sendArrow_Move = new List<ArrowPawn>();
    private List<ArrowCard> m_sendArrow_Card = new List<ArrowCard>();

    #region Instance.
    public static ArrowManager Instance
    {
        get
        {
            // Returns null while SoulzMain is absent, so callers must null-check before use.
            if (SoulzMain.Instance == null)
                return null;
            return SoulzMain.Instance.m_ArrowManager;
        }
    }
    #endregion Instance.

    /// <summary>
    /// ---------------------화살표------------------------
    /// </summary>
    /// 
    #region Pawn Arrow 
    /// <summary>
    /// 플레이어 화살표 초기화.
    /// </summary>
    protected void InitPawnArrow()
    {
        // On mobile, creation waits until the effects bundle is loaded; until then the dictionary
        // stays empty and the forbidden indicator stays null, so callers check the indicator before
        // touching it.
        if (Application.isMobilePlatform && !AssetBundleManager.Instance.IsLoadedAssetBundle(AssetBundleType.effects))
        {
            return;
        }

        // The count check makes creation happen once; later calls leave the existing arrows alone.
        if (m_pawnArrows.Count <= 0)
        {
            ArrowPawn move = ArrowPawn.Create("arrow_UI_move");
            m_pawnArrows.Add(eArrow.Move, move);

            ArrowPawn attack = ArrowPawn.Create("arrow_UI_attack");
            m_pawnArrows.Add(eArrow.Attack, attack);

            ArrowPawn forbidden = ArrowPawn.Create("arrow_UI_forbidden");
            m_pawnArrows.Add(eArrow.Forbidden, forbidden);

            m_pawnArrowForbidden = SoulzFactory.Instance.CreateDragPlayerBottomIndicator(transform);
        }
    }

    /// <summary>
    /// 플레이어 화살표 보여주기.
    /// </summary>
    /// <param name="_mode"></param>
    public void ShowPawnArrow(eArrow _mode)
    {
        InitPawnArrow();

        foreach (var key in m_pawnArrows)
        {
            // Only the arrow whose key equals the mode stays active, so a mode with no entry, such
            // as a send type, hides all three.
            key.Value.gameObject.SetActive(key.Key == _mode);
        }

        // Null until InitPawnArrow has built the set, hence the check.
        if (m_pawnArrowForbidden != null)
            m_pawnArrowForbidden.gameObject.SetActive(_mode == eArrow.Forbidden);
    }

    /// <summary>
    /// 플레이어 화살표 시작.
    /// </summary>
    /// <param name="_start"></param>
    public void StartPawnArrow(Vector3 _start)
    {
        InitPawnArrow();

        foreach (var arrow in m_pawnArrows)
        {
            arrow.Value.StartArrow(_start);
        }
    }

    /// <summary>
    /// 플레이어 화살표 끝지접.
    /// </summary>
    /// <param name="_movePos"></param>
    public void MovePawnTarget(Vector3 _movePos)
    {
        InitPawnArrow();
	    foreach (var arrow in m_pawnArrows) 
        {
            arrow.Value.MoveTarget(_movePos);
	    }
        // The marker goes to the move arrow's end, read back from that arrow rather than taken
        // from the position passed in, pulled toward the camera with an offset of 10.
        if (m_pawnArrowForbidden != null)
            m_pawnArrowForbidden.position = Util.PulltoCamera(GetPawnArrowEndPos(), 10f);
    }

    /// <summary>
    /// 플레이어 화살표 끝지점 리턴.
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPawnArrowEndPos()
    {
        InitPawnArrow();
        // Needs the set built; if InitPawnArrow returned early, there is no Move key and the
        // indexer throws KeyNotFoundException.
        return m_pawnArrows[eArrow.Move].GetEndPos();
    }

    /// <summary>
    /// 플레이어 화살표 숨김.
    /// </summary>
    public void HidePawnArrow()
    {
        InitPawnArrow();

        foreach (var arrow in m_pawnArrows)
        {
            arrow.Value.gameObject.SetActive(false);
        }

        if (m_pawnArrowForbidden != null)
            m_pawnArrowForbidden.gameObject.SetActive(false);
    }

    /// <summary>
    /// ---------------------화살표------------------------
    /// </summary>
    /// 
    #endregion Pawn Arrow

    /// <summary>
    /// 인디케이터 화살표 리턴함.
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public ArrowBase GetIndicatorArrow(eArrow _type)
    {
        // Both indicators are created on the first call whatever type is asked for.
        if (m_indicatorPawn == null)
        {
            m_indicatorPawn = ArrowPawn.Create("arrow_UI_move_indicator");
        }

        if (m_indicatorCard == null)
        {
            m_indicatorCard = ArrowCard.Create("arrow_UI_cardThrow_indicator");
        }

        if (_type == eArrow.Indicator_Pawn)
            return m_indicatorPawn;
        else if (_type == eArrow.Indicator_Card)
            return m_indicatorCard;

        // Any type other than the two indicator types gets null.
        return null;
    }

    /// <summary>
    /// 업데이트에서 화살표에 끝지점 변경함.
    /// </summary>
    private void Update()
    {
        if (m_indicatorPawn != null && m_indicatorPawn.gameObject.activeInHierarchy)
        {
            m_indicatorPawn.UpdateEndPos();
        }

        // Only card send arrows get their end points refreshed here; attack and move send arrows
        // are not touched.
        foreach (var arrow in m_sendArrow_Card.Iter())
        {
            if (arrow.gameObject.activeInHierarchy)
            {
                arrow.UpdateEndPos();
            }
        }
    }

    /// <summary>
    /// 카드 발사 화살표 리턴.
    /// </summary>
    /// <returns></returns>
    public ArrowCard GetCardArrow()
    {
        if (m_cardArrow == null)
        {
            m_cardArrow = ArrowCard.Create("arrow_UI_cardThrow");
        }
        return m_cardArrow;
    }

    /// <summary>
    /// 화살표가 모두 숨김.
    /// </summary>
    public void HideArrowAll()
    {
        HidePawnArrow();
        if (m_indicatorPawn != null)
            m_indicatorPawn.HideArrow();

        if (m_indicatorCard != null)
            m_indicatorCard.HideArrow();

        if (m_cardArrow != null)
            m_cardArrow.HideArrow();

        // Pooled arrows are hidden but stay in their pools.
        m_sendArrow_Attack.ForEach(x => x.HideArrow());
        m_sendArrow_Move.ForEach(x => x.HideArrow());
        m_sendArrow_Card.ForEach(x => x.HideArrow());
    }

    /// <summary>
    /// 보내는 타입의 화살표를 리턴.
    /// </summary>
    /// <param name="_type"></param>
    /// <returns></returns>
    public ArrowBase GetSendArrow(eArrow _type)
    {
        if (_type == eArrow.send_Attack)
        {
            // Reuses the first pooled arrow whose own active flag is off; activeSelf is used, so
            // an arrow hidden only through a parent still counts as busy.
            ArrowBase find = m_sendArrow_Attack.Find(x => x.gameObject.activeSelf == false);
            if (find == null)
            {
                // With no free arrow the pool grows by one, for example a third attack arrow while
                // two are visible, and the new one is stored so it can be reused once hidden.
                var atk = ArrowPawn.Create("arrow_UI_attack");
                m_sendArrow_Attack.Add(atk);
                return atk as ArrowBase;
            }

            return find;
        }
        else if (_type == eArrow.send_Move)
        {
            ArrowBase find = m_sendArrow_Move.Find(x => x.gameObject.activeSelf == false);
            if (find == null)
            {
                var mov = ArrowPawn.Create("arrow_UI_move");
                m_sendArrow_Move.Add(mov);
                return mov as ArrowBase;
            }

            return find;
        }
        else if (_type == eArrow.send_Card)
        {
            ArrowBase find = m_sendArrow_Card.Find(x => x.gameObject.activeSelf == false);
            
            if (find == null)
            {
                var atk = ArrowCard.Create("arrow_UI_cardThrow");
                m_sendArrow_Card.Add(atk);
                return atk as ArrowBase;
            }

            return find as ArrowBase;
        }

        // Types other than the three send types return null.
        return null;
    }
}
