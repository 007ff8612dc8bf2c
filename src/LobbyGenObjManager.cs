/*
 * Places free boxes and free stones on ten lobby slots and lets the player tap them. Counts are
 * derived from server time elapsed since stored user timestamps. GenerateObject first rewrites
 * each slot's type in m_genDataList and then shows or hides pooled objects held in two per-slot
 * lists. It runs on Run, every GEN_TERM seconds from Update, and after a tap's network reply. All
 * three lists are indexed by slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyGenObjManager : MonoBehaviour {
    /// <summary>
    /// CreateOrGet_GenObj refuses to work unless both object lists have exactly this many entries.
    /// </summary>
    public const int MAX_GEN_POS_COUNT = 10;

    bool m_inited = false;
    bool m_run = false;

    /// <summary>
    /// Seconds since the last GenerateObject, recomputed each Update.
    /// </summary>
    [SerializeField]
    float m_elaspedGenCheckTime = 0f;
    float m_lastGenCheckTime = 0f;
    /// <summary>
    /// 120 seconds between periodic regenerations.
    /// </summary>
    const float GEN_TERM = 60f * 2f;

    [SerializeField]
    LobbyGenObj pick_obj;

    /// <summary>
    /// Counts placed by the previous GenerateObject, compared at its start to skip work when
    /// nothing changed.
    /// </summary>
    int m_lastGeneratedBoxCount = 0;
    int m_lastGeneratedStoneCount = 0;
    [SerializeField]
    List<Transform> m_genPosList = new List<Transform>();
    /// <summary>
    /// One entry per slot, null where nothing exists yet. A slot may hold both a stone and a box
    /// object, with at most one of them active after GenerateObject.
    /// </summary>
    [SerializeField]
    List<LobbyGenObj> m_StoneObjList = new List<LobbyGenObj>();
    [SerializeField]
    List<LobbyGenObj> m_BoxObjList = new List<LobbyGenObj>();

    [SerializeField]
    List<LobbyGenData> m_genDataList = new List<LobbyGenData>();
    /// <summary>
    /// Scratch list reused for every tap.
    /// </summary>
    List<LobbyGenObj> m_pickingList = new List<LobbyGenObj>();

    enum eGenPosType {
        None,
        FreeBox,
        FreeStone,
    }

    public void InitOnce() {
        if (m_inited)
            return;

        var _parent = transform;

        m_genPosList.Clear();
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_01"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_02"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_03"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_04"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_05"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_06"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_07"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_08"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_09"));
        m_genPosList.Add(_parent.FindChild<Transform>("Gen_10"));

        m_genDataList.Clear();
        // One record per slot, all starting as None.
        for (int i = 0; i < m_genPosList.Count; ++i) {
            LobbyGenData _data = LobbyGenData.Create(i);

            m_genDataList.Add(_data);
        }

        DestoryGenObjAll();

        m_elaspedGenCheckTime = 0f;
        m_lastGenCheckTime = 0f;

        // Nothing is generated until Run is called.
        m_run = false;
        m_inited = true;
    }

    /// <summary>
    /// Destroys the pooled objects, hides each slot marker's MeshRenderer, and appends one null per
    /// slot to each list. That keeps both lists index-aligned with m_genPosList, which
    /// CreateOrGet_GenObj requires.
    /// </summary>
    void DestoryGenObjAll() {
        m_BoxObjList.ClearAndDestroy();
        m_StoneObjList.ClearAndDestroy();

        for (int i = 0; i < m_genPosList.Count; ++i) {
            Transform _parent = m_genPosList[i];
            MeshRenderer _mesh = _parent.GetComponent<MeshRenderer>();
            _mesh.enabled = false;

            m_BoxObjList.Add(null);
            m_StoneObjList.Add(null);
        }
    }

    /// <summary>
    /// Slots 1, 2, 5, 6 and 9 are box slots, and every other index from 0 to 10 counts as
    /// FreeStone. Only SetGenDataFreeBox consults this; stones are placed without it.
    /// </summary>
    eGenPosType ToGenPosType(int _genPosIndex) {
        if (_genPosIndex < 0)
            return eGenPosType.None;

        if (_genPosIndex > MAX_GEN_POS_COUNT)
            return eGenPosType.None;

        // 중앙 || 중간 줄 || 상자 생성 지점 중 자유상자 생성지점
        if (_genPosIndex == 1 || _genPosIndex == 2 || _genPosIndex == 5 || _genPosIndex == 6 || _genPosIndex == 9) {
            return eGenPosType.FreeBox;
        }
        else {
            return eGenPosType.FreeStone;
        }
    }

    /// <summary>
    /// Returns null for an index outside the slot list or when the object lists are not sized to
    /// ten. Boxes are destroyed and recreated on each call, while stones are created once per slot
    /// and then reused.
    /// </summary>
    LobbyGenObj CreateOrGet_GenObj(int _genPosIndex, LobbyGenType _resType) {
        if (_genPosIndex < 0 || _genPosIndex >= m_genPosList.Count)
            return null;
        if (m_BoxObjList.Count != MAX_GEN_POS_COUNT)
            return null;
        if (m_StoneObjList.Count != MAX_GEN_POS_COUNT)
            return null;

        var _trans = m_genPosList[_genPosIndex];
        LobbyGenObj _gen_obj = null;

        if (_resType == LobbyGenType.FreeBox) {
            bool _first_make = false;
            // 이전에 떨어지는 중으로 타일클릭해서 생성 대기중으로 둔 상자 제거후, 새로 생성
            if (m_BoxObjList[_genPosIndex] != null) {
                // An inactive existing box counts as a first make, so its replacement plays the
                // fall animation; an active one is replaced without falling.
                _first_make = !m_BoxObjList[_genPosIndex].gameObject.activeSelf;
                Destroy((m_BoxObjList[_genPosIndex]).gameObject);
            }
            else {
                _first_make = true;
            }

            _gen_obj = SoulzFactory.Instance.CreateLobbyGenRes_FreeBox(_trans);
            _gen_obj.SetData(_genPosIndex, LobbyGenType.FreeBox);

            // The fall trigger on the child Animator "Itembox" fires only for a first make, so
            // boxes already on screen do not fall again at each regeneration.
            if (_first_make) {
                var trigger = _gen_obj.transform.FindChild<Animator>("Itembox");
                if (trigger != null) {
                    trigger.SetTrigger("fall");
                }
            }

            m_BoxObjList[_genPosIndex] = _gen_obj;
        }
        else if (_resType == LobbyGenType.FreeStone) {
            if (m_StoneObjList[_genPosIndex] == null) {
                _gen_obj = SoulzFactory.Instance.CreateLobbyGenRes_FreeStone(_trans);
                _gen_obj.SetData(_genPosIndex, LobbyGenType.FreeStone);

                m_StoneObjList[_genPosIndex] = _gen_obj;
            }
            else {
                _gen_obj = m_StoneObjList[_genPosIndex];
            }
        }

        return _gen_obj;
    }

    public void Run() {
        InitOnce();

        enabled = true;
        m_run = true;
        pick_obj = null;
        m_elaspedGenCheckTime = 0f;
        m_lastGenCheckTime = Time.time - GEN_TERM;

        DestoryGenObjAll();
        // No count computed in GenerateObject can equal int.MinValue, so the generation below is
        // never skipped as unchanged.
        m_lastGeneratedBoxCount = int.MinValue;
        m_BoxObjList.ForEach((it) => {
            if (it != null)
                it.gameObject.SetActive(false);
        });
        m_StoneObjList.ForEach((it) => {
            if (it != null)
                it.gameObject.SetActive(false);
        });

        // -1 means no slot was just picked, so every slot is eligible.
        GenerateObject(-1);
    }

    void ShowGenObj(int _genPosIndex, LobbyGenType _genType) {
        var obj = CreateOrGet_GenObj(_genPosIndex, _genType);
        if (obj != null) {
            obj.gameObject.SetActive(true);
        }
    }

    public void Update() {
        if (m_run == false)
            return;

        // GenerateObject resets m_lastGenCheckTime, so the next periodic run is timed from the
        // latest generation, including one triggered by a server reply.
        m_elaspedGenCheckTime = Time.time - m_lastGenCheckTime;
        if (m_elaspedGenCheckTime >= GEN_TERM) {
            GenerateObject(-1);
        }
    }

    /// <summary>
    /// Checks boxes before stones, lowest slot first, and sends a request for the first active
    /// object the tap ray hits. It returns true only when a request was sent; while an input delay
    /// is active, no object qualifies and it returns false.
    /// </summary>
    public bool TapSoulStone(Vector2 _point) {
        if (m_run == false)
            return false;

        m_pickingList.Clear();

        m_pickingList.AddRange(m_BoxObjList);
        m_pickingList.AddRange(m_StoneObjList);

        foreach (var _obj in m_pickingList) {
            if (_obj == null)
                continue;

            if (_obj.gameObject.activeInHierarchy == false)
                continue;

            if (_obj.IsHit(_point) && !InputDelayManager.Instance.HasDelay()) {
                pick_obj = _obj;

                int _gen_index = pick_obj.GetGenIndex();
                LobbyGenType _gen_type = pick_obj.GetGenType();

                // The one-second input delay keeps rapid repeat taps from sending more requests.
                InputDelayManager.Instance.SetDelay(1f);

                if (_gen_type == LobbyGenType.FreeStone) {
                    // Both request types share one reply handler, which receives a slot index.
                    Net.Instance.LobbyFreeStoneReq(_gen_index, OnReply_GetGenObj);
                }
                else if (_gen_type == LobbyGenType.FreeBox) {
                    Net.Instance.LobbyFreeBoxReq(_gen_index, OnReply_GetGenObj);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Regenerates with the index passed by the reply treated as the picked slot.
    /// </summary>
    void OnReply_GetGenObj(int picking_gen_index) {
        GenerateObject(picking_gen_index);
    }

    /// <summary>
    /// Each due count is the elapsed seconds divided by a period given in minutes, capped at a
    /// maximum and floored at zero. For example, a 30-minute box period with 5400 seconds elapsed
    /// gives 5400/1800 = 3, and a maximum of 2 leaves 2 boxes.
    /// </summary>
    void GenerateObject(int _picking_gen_index) {
        m_lastGenCheckTime = Time.time;

        // 소울 스톤 생성 시간 기준, X분(60)
        int _box_count_calc_sec = (SoulzData.ServerTimeSeconds - SoulzData.mainData.t_user.last_get_free_box_time);
        int _box_count_calc = _box_count_calc_sec / (TableUtil.InitData.FreeBox * 60); // n분에 하나씩
        int _final_free_box = Mathf.Min(_box_count_calc, TableUtil.InitData.FreeBoxMaxCount);
        if (_final_free_box < 0)
            _final_free_box = 0;

        int _stone_count_calc_sec = SoulzData.ServerTimeSeconds - SoulzData.mainData.t_user.soul_stone_gen_time;
        int _stone_count_calc = _stone_count_calc_sec / (TableUtil.InitData.FreeStone * 60); // n분에 하나씩
        int _final_free_stone = Mathf.Min(_stone_count_calc, TableUtil.InitData.FreeStoneMaxCount);
        if (_final_free_stone < 0)
            _final_free_stone = 0;

        // Skips everything when both uncapped counts equal the counts placed last time.
        if (m_lastGeneratedBoxCount == _box_count_calc && m_lastGeneratedStoneCount == _stone_count_calc) {
            // 지금 생성하려는 상자 정보가 이전에 생성된 상자와 완전히 일치하기에 
            // 상자 새로 생성 처리 안함.
            return;
        }

        // With no boxes due, all box assignments are cleared so the sync loop hides every box.
        if (_final_free_box <= 0) {
            for (int i = 0; i < m_genDataList.Count; ++i) {
                LobbyGenData _data = m_genDataList[i];
                if (_data.genType == LobbyGenType.FreeBox) {
                    _data.genType = LobbyGenType.None;
                }
            }
        }
        if (_final_free_stone <= 0) {
            for (int i = 0; i < m_genDataList.Count; ++i) {
                LobbyGenData _data = m_genDataList[i];
                if (_data.genType == LobbyGenType.FreeStone) {
                    _data.genType = LobbyGenType.None;
                }
            }
        }

        // The picked slot becomes None. Both Set functions skip it when adding new slots, so it
        // stays empty until a later generation.
        if (_picking_gen_index >= 0) {
            for (int i = 0; i < m_genDataList.Count; ++i) {
                LobbyGenData _data = m_genDataList[i];
                if (i == _picking_gen_index) {
                    _data.genType = LobbyGenType.None;
                    break;
                }
            }
        }

        // Boxes are assigned before stones, so stones can only take slots still None after box
        // placement.
        int _box_count = 0;
        int _stone_count = 0;

        // 비어 있는 지점에 상자 생성
        SetGenDataFreeBox(ref _box_count, _final_free_box, _picking_gen_index);
        SetGenDataFreeStone(ref _stone_count, _final_free_stone, _picking_gen_index);

        // Each slot shows only its assigned kind and hides the other kind's object; a None slot
        // hides both.
        for (int i = 0; i < m_genDataList.Count; ++i) {
            LobbyGenData _data = m_genDataList[i];
            if (_data.genType == LobbyGenType.FreeBox) {
                if (m_StoneObjList[i] != null) {
                    m_StoneObjList[i].gameObject.SetActive(false);
                }
                ShowGenObj(i, LobbyGenType.FreeBox);
            }
            else if (_data.genType == LobbyGenType.FreeStone) {
                if (m_BoxObjList[i] != null) {
                    m_BoxObjList[i].gameObject.SetActive(false);
                }
                ShowGenObj(i, LobbyGenType.FreeStone);
            }
            else {
                if (m_BoxObjList[i] != null) {
                    m_BoxObjList[i].gameObject.SetActive(false);
                }

                if (m_StoneObjList[i] != null) {
                    m_StoneObjList[i].gameObject.SetActive(false);
                }
            }
        }

        // These are the counts actually placed, which can be below the due counts when candidate
        // slots run out.
        m_lastGeneratedBoxCount = _box_count;
        m_lastGeneratedStoneCount = _stone_count;
    }

    /// <summary>
    /// Keeps slots already holding a box first, in index order. Only if these are fewer than due
    /// does it append free box-type slots in shuffled order, and slots holding a stone are never
    /// candidates. Example: boxes at 2 and 6 with 3 due keep both and add one of 1, 5 or 9; with 1
    /// due only slot 2 stays.
    /// </summary>
    void SetGenDataFreeBox(ref int _createdFreeBox, int _finalFreeBoxCount, int _picking_gen_index) {
        List<int> _gen_index_list = new List<int>();

        // 생성되어 있는 상자 초기화
        for (int i = 0; i < m_genDataList.Count; ++i) {
            LobbyGenData _data = m_genDataList[i];
            if (_data.genType == LobbyGenType.FreeBox) {
                _data.genType = LobbyGenType.None;
                _gen_index_list.Add(i);
            }
        }

        // Existing boxes keep their slots; new slots are shuffled in only when fewer boxes exist than are due.
        bool can_reshuffle_allow = (_gen_index_list.Count < _finalFreeBoxCount);

        if (can_reshuffle_allow) {
            // 상자를 생성할 수 있는 인덱스 정보를 만듬.
            List<int> _emptyGenDataIndexList = new List<int>();
            for (int i = 0; i < m_genDataList.Count; ++i) {
                LobbyGenData _data = m_genDataList[i];
                if (i != _picking_gen_index
                    && _data.genType == LobbyGenType.None
                    && !_gen_index_list.Contains(i)
                    && this.ToGenPosType(i) == eGenPosType.FreeBox) {
                    _emptyGenDataIndexList.Add(i);
                }
            }
            _gen_index_list.AddRange(Util.CreateShuffledStack(_emptyGenDataIndexList).ToArray());
        }

        // 지정된 생성 수만큼 상자 생성.
        foreach (int index in _gen_index_list) {
            // The counter starts at zero from GenerateObject, so stopping here drops kept boxes
            // beyond the due count.
            if (_createdFreeBox >= _finalFreeBoxCount)
                break;

            LobbyGenData _data = m_genDataList[index];
            _data.genType = LobbyGenType.FreeBox;
            _createdFreeBox++;
        }
    }

    /// <summary>
    /// Uses the same keep-then-fill order as boxes, but always appends shuffled candidates and
    /// accepts any slot still None, not only stone-type slots.
    /// </summary>
    void SetGenDataFreeStone(ref int _createdFreeStone, int _finalFreeStoneCount, int _picking_gen_index) {
        List<int> _gen_index_list = new List<int>();

        // 생성되어 있는 스톤 초기화
        for (int i = 0; i < m_genDataList.Count; ++i) {
            LobbyGenData _data = m_genDataList[i];
            if (_data.genType == LobbyGenType.FreeStone) {
                _data.genType = LobbyGenType.None;
                _gen_index_list.Add(i);
            }
        }

        // 스톤을 생성할 수 있는 인덱스 정보를 만듬.
        List<int> _emptyGenDataIndexList = new List<int>();
        for (int i = 0; i < m_genDataList.Count; ++i) {
            LobbyGenData _data = m_genDataList[i];
            if (i != _picking_gen_index
                && _data.genType == LobbyGenType.None
                && !_gen_index_list.Contains(i)
                ) {
                _emptyGenDataIndexList.Add(i);
            }
        }
        _gen_index_list.AddRange(Util.CreateShuffledStack(_emptyGenDataIndexList).ToArray());

        // 지정된 생성 수만큼 스톤 생성.
        foreach (int index in _gen_index_list) {
            // Kept stones come first, so existing stones survive while the due count allows.
            if (_createdFreeStone >= _finalFreeStoneCount) {
                break;
            }

            LobbyGenData _data = m_genDataList[index];
            _data.genType = LobbyGenType.FreeStone;
            _createdFreeStone++;
        }
    }
}
