/*
 * Spawns floating battle text and effects over board tiles. Damage and healing labels are kept one
 * per tile coordinate and reused on later calls, while resource, point and gold effects are
 * spawned under the UI manager and tracked for later removal. Every Create method returns early
 * while the manager is inactive, and switching it off destroys everything already spawned.
 */
using System.Collections.Generic;
using Edelweiss.Coroutine;
using UnityEngine;
public class UIHudTextManager : MonoBehaviour {
    /// <summary>
    /// The instance lives on the battle controller, so this is null whenever no BattlenetController
    /// exists.
    /// </summary>
    public static UIHudTextManager Instance {
        get {
            if ( BattlenetController.Instance == null ) {
                return null;
            }
            else {
                return BattlenetController.Instance.m_UIHudTextManager;
            }
        }
    }

    /// <summary>
    /// Game objects of spawned effects, destroyed together by ClearResouceEffect.
    /// </summary>
    List<GameObject> m_effectList = new List<GameObject>();
    private bool m_active = true;

    List<UIDamageCounts_Grid> m_damageLabelList = new List<UIDamageCounts_Grid>();
    List<UIHealingCounts> m_healLabelList = new List<UIHealingCounts>();
    /// <summary>
    /// Pending delayed spawns from CreateResGainLabel, kept so they can be stopped before their
    /// effect appears.
    /// </summary>
    List<SafeCoroutine> m_addResCoroutine = new List<SafeCoroutine>();

    bool m_Inited = false;

    void InitOnce() {
        if(m_Inited) {
            return;
        }

        m_Inited = true;
    }
    public void SetActiveTextManager( bool _active ) {
        m_active = _active;
        // Switching off clears all labels, effects and pending spawns; switching back on does not
        // recreate them.
        if ( _active == false ) {
            ExplicitDestroy();
        }
    }
    public void CreateDamageLabel( eDamageFlag _damage_type, int _x, int _z, bool _isMyTeam, string _str, float _life_time = 0f ) {
        if ( !m_active ) {
            return;
        }

        InitOnce();

        Tile_N tile = BoardManager.Instance.FindTile( _x, _z );
        if ( tile == null ) {
            return;
        }

        // One damage grid per tile coordinate: a later hit on the same x and z appends to the
        // existing grid instead of creating another.
        UIDamageCounts_Grid dmgLabel = m_damageLabelList.Find( x => ( ( x.m_x == _x ) && ( x.m_z == _z ) ) );
        if ( dmgLabel == null ) {
            dmgLabel = SoulzFactory.Instance.CreateDamageGrid( transform.gameObject.GetRectTransform(), tile.transform );

            dmgLabel.m_x = _x;
            dmgLabel.m_z = _z;

            m_damageLabelList.Add( dmgLabel );
        }
        dmgLabel.AddDamageLabel( _damage_type, _str, _isMyTeam );
    }
    public void CreateHealingLabel( int _x, int _z, int _heal ) {
        if ( !m_active ) {
            return;
        }

        InitOnce();

        Tile_N tile = BoardManager.Instance.FindTile( _x, _z );
        if ( tile == null ) {
            return;
        }


        UIHealingCounts healLabel = GetLabel( tile );

        string strHeal = _heal.ToString();
        // A heal of -1 is shown as a string-table text instead of a number.
        if ( _heal == -1 ) {
            strHeal = TableUtil.GetString( 1000000069 );
        }

        healLabel.AddHealLabel( strHeal );
    }

    public void CreateResGainLabel( int team, Tile_N tile, int add_res_count, float life_time, bool isSkill ) {
        if ( !m_active ) {
            return;
        }

        InitOnce();

        if ( tile == null ) {
            return;
        }

        UIHealingCounts healLabel = GetLabel( tile );
        healLabel.AddResLabel( add_res_count.ToString() );

        // Finished coroutines are pruned on each call so the list holds only spawns still waiting.
        m_addResCoroutine.RemoveAll( x => x.HasFinished );

        // The label is still added while the battle HUD's info menu is open, but the flying
        // resource effects are skipped.
        if ( UIManager.Instance.GetUI_N<UIBattleHudNew>().InfoMenu.gameObject.activeInHierarchy ) {
            return;
        }
        var startDelay = 0.0f;
        // One effect per resource unit, started 0.3 seconds apart: three units spawn at 0, 0.3 and
        // 0.6 seconds.
        for ( var i = 0; i < add_res_count; ++i ) {
            AddResourceType addResType = AddResourceType.Default;
            // Skill gains use the Unit effect; otherwise either team base tile uses Casle and any
            // other tile Default.
            if ( isSkill ) {
                addResType = AddResourceType.Unit;
            }
            else {
                if ( tile.GetTileType() == TileResType.Tile_TeamBase_1 ||
                     tile.GetTileType() == TileResType.Tile_TeamBase_2 ) {
                    addResType = AddResourceType.Casle;
                }
            }
            // Captures this iteration's type, tile and team for the delayed callback.
            var tileData = new { AddResType = addResType, D1Tile = tile, D2Team = team };
            var co = BattlenetController.Instance.WaitCoroutine( startDelay, () => {
                var parent = UIManager.Instance.transform;
                var spawn = SoulzFactory.Instance.CreateEffectResourceFarming( parent, tileData.AddResType );
                if ( spawn != null ) {
                    spawn.Play( tileData.D1Tile.transform.position, tileData.D2Team );
                    m_effectList.Add( spawn.gameObject );
                }
            } );
            // Only non-null handles are tracked, so ClearResouceEffect can stop them.
            if ( co != null ) {
                m_addResCoroutine.Add( co );
            }

            startDelay += 0.3f;
        }
    }

    public void CreateBattlePoint( bool isLocal, Tile_N tile ) {
        if ( !m_active ) {
            return;
        }

        InitOnce();

        if ( tile == null ) {
            return;
        }

        var parent = UIManager.Instance.transform;
        var spawn = SoulzFactory.Instance.CreateEffectPoint( parent );
        if ( spawn != null ) {
            spawn.Play( tile.transform.position, isLocal );
            m_effectList.Add( spawn.gameObject );
        }
    }

    public void CreateGainGold( Tile_N tile ) {
        if ( !m_active ) {
            return;
        }

        InitOnce();

        if ( tile == null ) {
            return;
        }

        var parent = UIManager.Instance.transform;
        var spawn = SoulzFactory.Instance.CreateEffectGainGold( parent );
        if ( spawn != null ) {
            spawn.Play( tile.transform.position );
            m_effectList.Add( spawn.gameObject );
        }
    }


    private UIHealingCounts GetLabel( Tile_N _tile ) {
        // Healing and resource-gain texts share this per-tile lookup, so both go to the same
        // UIHealingCounts on one tile.
        UIHealingCounts healLabel = m_healLabelList.Find( x => ( ( x.m_x == _tile.m_x ) && ( x.m_z == _tile.m_z ) ) );
        if ( healLabel == null ) {
            healLabel = SoulzFactory.Instance.CreateHealingCounts( transform.gameObject.GetRectTransform(), _tile.transform );
            healLabel.m_x = _tile.m_x;
            healLabel.m_z = _tile.m_z;

            m_healLabelList.Add( healLabel );
        }

        return healLabel;
    }

    public void ExplicitDestroy() {
        m_healLabelList.ForEach( it => it.ExplicitDestroy() );
        m_healLabelList.ClearAndDestroy();

        m_damageLabelList.ForEach( it => it.ExplicitDestroy() );
        m_damageLabelList.ClearAndDestroy();

        ClearResouceEffect();
    }

    public void ClearResouceEffect() {
        // Unfinished delayed spawns are stopped first so no effect is created after the effect
        // list is cleared.
        foreach ( var it in m_addResCoroutine ) {
            if ( it != null
                 && it.HasFinished == false ) {
                it.Stop();
            }
        }
        m_addResCoroutine.Clear();
        m_effectList.ClearAndDestroy();
    }
}
