/*
 * Keeps an ordered list of buff groups. Each group has a tid and at most one Buff per Buff.Type,
 * and the groups are combined into FINAL_STATUS. AddBuff replaces an earlier group with the same
 * tid, and RemoveBuff drops groups. Update counts down Limited groups and calls their handler
 * before removing them. After any change, ApplyBuffProcess rebuilds the totals from zero. Only
 * MOVE_SPEED values are summed, so HP_MAX entries are stored but do not change FinalStatus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoBehaviour
{
    public enum LifeTimeType
    {
        Unlimited,
        Limited,
    }

    public const int TID_BASE_STAT      = 1;
    public const int TID_BEE_TRAP       = 2;
    public const int TID_ATTACH_PRINCESS = 3;
    public const int TID_APPROACH_PRINCESS = 4;

    public delegate void OnCompleteBuff_Delegate(int iUID);

    public struct FINAL_STATUS
    {
        private float m_moveSpeed;

        public float MoveSpeed
        {
            get { return this.m_moveSpeed; }
            set { this.m_moveSpeed = value; }
        }
    }

    class BUFF_DATA_INFO
    {
        public int                      tid;
        public LifeTimeType             lifeTimeType; // 寿命タイプ
        public float                    lifeTime; //  有限タイプならこの変数を見る
        public int                      currentStatck;
        public Dictionary<Buff.Type, Buff> dicBuff = new Dictionary<Buff.Type, Buff>();
        public OnCompleteBuff_Delegate OnCompleteBuff_Handler;
    }

    FINAL_STATUS                m_FinalStatus = new FINAL_STATUS();
    /// <summary>
    /// FINAL_STATUS is a struct, so this returns a copy; setting MoveSpeed on the result does not
    /// change the manager.
    /// </summary>
    public FINAL_STATUS         FinalStatus { get { return m_FinalStatus; } }




    LinkedList<BUFF_DATA_INFO>  m_BuffDataList = new LinkedList<BUFF_DATA_INFO>();


    public void                 AddBuff(int tid, LifeTimeType lifeTimeType, float lifeTime, List<Buff> buffs, OnCompleteBuff_Delegate OnCompleteBuff_Handler)
    {
        BUFF_DATA_INFO buffInfo = new BUFF_DATA_INFO();
        buffInfo.tid = tid;
        buffInfo.lifeTimeType = lifeTimeType;
        buffInfo.lifeTime = lifeTime;
        foreach (var buff in buffs)
        {
            // Dictionary.Add throws if buffs holds two entries of the same BuffType.
            buffInfo.dicBuff.Add(buff.BuffType, buff);
        }
        buffInfo.OnCompleteBuff_Handler = OnCompleteBuff_Handler;

        // 同じTIDがあったら削除しとく
        for(var it = m_BuffDataList.First; it != null; it = it.Next)
        {
            //　同じTIDバフがあったら
            if (it.Value.tid == tid)
            {
                // Only the first match is removed. AddBuff is the only method that adds to the
                // list and it always clears an earlier group first, so there is at most one group
                // per tid. A replacement moves to the end of the list.
                var remove = it.Next;
                // バフ削除
                m_BuffDataList.Remove(it);
                // イテレータ更新
                it = remove;
                break;
            }
        }

        // リストに追加
        m_BuffDataList.AddLast(buffInfo);

        // バフ状態の更新
        ApplyBuffProcess();
    }

    public bool                 RemoveBuff(int tid)
    {
        bool removed = false;

        // 同じTIDがあったら削除しとく
        for (var it = m_BuffDataList.First; it != null; )
        {
            //　同じTIDバフがあったら
            if (it.Value.tid == tid)
            {
                // Next is saved before Remove because a removed node is unlinked from the list.
                var remove = it.Next;
                // バフ削除
                m_BuffDataList.Remove(it);
                // イテレータ更新
                it = remove;
                removed = true;
            }
            else {
                it = it.Next;
            }
        }

        // バフ状態の更新
        if (removed)
            ApplyBuffProcess();

        return removed;
    }

    // バフはかかっているか
    // TIDでチェックする
    public bool                 CheckApplyBuff(int tid)
    {
        foreach (var buffInfo in m_BuffDataList) {
            if (buffInfo.tid == tid)
                return true;
        }
        return false;
    }


    // バフ状態のその他の影響度を計算する
    private void                ApplyBuffProcess()
    {
        // バフ状態リセット
        m_FinalStatus = new FINAL_STATUS();

        // バフ情報リストを見る
        for (var iter = m_BuffDataList.First; iter != null;iter = iter.Next)
        {
            // バフの数だけ計算する
            foreach (var key in iter.Value.dicBuff.Keys)
            {
                // Values are added together. Example: groups with MOVE_SPEED 0.2 and 0.3 give
                // MoveSpeed 0.5, and no buffs give 0.
                var buff = iter.Value.dicBuff[key];
                switch (buff.BuffType)
                {
                    // 移動速度掛け算バフ
                    case Buff.Type.MOVE_SPEED:
                        m_FinalStatus.MoveSpeed += buff.BuffValue;
                        break;
                }
            }

        } // for

    }

    //--------------------------------
    private void                Update()
    {
        // バフ時間経過
        bool buff_changed = false;
        for (var iter = m_BuffDataList.First; iter != null; )
        {
            // 無期限タイプなら何もせず
            if (iter.Value.lifeTimeType == LifeTimeType.Unlimited) {
                iter = iter.Next;
                continue;
            }

            // Time.deltaTime follows timeScale, so Limited buffs stop counting down while time is
            // paused.
            iter.Value.lifeTime -= Time.deltaTime;
            if (iter.Value.lifeTime <= 0.0f)
            {
                // タイムアウト
                var next = iter.Next;
                if (iter.Value.OnCompleteBuff_Handler != null)
                {
                    iter.Value.OnCompleteBuff_Handler(iter.Value.tid);
                }

                // リストから削除
                if (iter.List == m_BuffDataList)
                    m_BuffDataList.Remove(iter);
                // イテレータ更新
                buff_changed = true;
                iter = next;
            }
            else {
                iter = iter.Next;
            }
        }

        // The totals are rebuilt once after the loop, however many buffs ran out this frame.
        if (buff_changed)
        {
            // バフの状態更新
            ApplyBuffProcess();
        }
    }
}
