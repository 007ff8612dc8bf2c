using System;
using UnityEngine;

/// <summary>
/// バフ
/// </summary>
public class Buff
{
    /// <summary>
    /// バフの種類
    /// </summary>
    public enum Type
    { 
        /// <summary>
        /// 移動速度
        /// </summary>
        MOVE_SPEED,

        /// <summary>
        /// HP最大値
        /// </summary>
        HP_MAX
    }

    /// <summary>
    /// バフの種類
    /// </summary>
    private Type m_type;
    /// <summary>
    /// Used as the key in BuffManager, so one buff list may hold only one buff of each type.
    /// </summary>
    public Type BuffType
    {
        get { return this.m_type; }
    }

    /// <summary>
    /// バフの力
    /// </summary>
    private float m_value;
    public float BuffValue
    {
        get { return this.m_value; }
    }
    
    /// <summary>
    /// Buffs are only made here; type and value cannot change after creation.
    /// </summary>
    public static Buff Create(Type buffType, float buffValue)
    {
        Buff buff = new Buff();
        buff.m_type = buffType;
        buff.m_value = buffValue;

        return buff;
    }
}
