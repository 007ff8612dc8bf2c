/*
 * Shows how a hero's stats differ between two card states. InitOnce adds a UIHeroStatBundle to
 * each named child and keys it by layout slot. SetUI hides every row, then re-shows only the stats
 * whose difference is positive, each with its current value and the gain. SetUI_AdditionalTrain
 * shows four stats with a zero gain instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIHeroStat : MonoBehaviour {
    private enum eLayout {
        Train,
        Hp,
        Defense,
        Critical,
        Pierce,
        DefanseTatic,
    }
    /// <summary>
    /// Filled once by InitOnce; the Hp slot is bound to the child named Troop.
    /// </summary>
    private Dictionary<eLayout, UIHeroStatBundle> m_layout;
    private bool m_inited;

    public void InitOnce () {
        if (m_inited) {
            return;
        }

        // Each of these children must exist, since a null from Transform.Find makes the
        // .gameObject access throw before m_inited is set.
        m_layout = new Dictionary<eLayout, UIHeroStatBundle>(){
            { eLayout.Critical , transform.Find( "Critical" ).gameObject.AddComponent<UIHeroStatBundle>() },
            { eLayout.Defense , transform.Find( "Defense" ).gameObject.AddComponent<UIHeroStatBundle>() },
            { eLayout.Pierce , transform.Find( "Pierce" ).gameObject.AddComponent<UIHeroStatBundle>() },
            { eLayout.Train , transform.Find( "Train" ).gameObject.AddComponent<UIHeroStatBundle>() },
            { eLayout.Hp , transform.Find( "Troop" ).gameObject.AddComponent<UIHeroStatBundle>() },
            { eLayout.DefanseTatic , transform.FindChild<Transform>( "TacticDefense" ).gameObject.AddComponent<UIHeroStatBundle>() },
        };

        m_inited = true;
    }

    public void SetUI (Net.CardData _cardData_prev, Net.CardData _cardData_curr) {
        this.InitOnce();

        var preInfo = GameUtil.GetHeroStatInfo( _cardData_prev );
        var currentInfo = GameUtil.GetHeroStatInfo( _cardData_curr );
        // sub is compared with zero below and printed after a plus sign; if sub.hp is 30 and
        // current hp is 130, the Hp row reads 130 and +30.
        var sub = currentInfo.Subtract( preInfo );

        // Hiding every row first keeps stats with no gain hidden, because SetText re-activates
        // only the rows written below.
        m_layout.Values.ToList().ForEach(it => {
            it.gameObject.SetActive( false );
        });

        if ( sub.hp > 0 ) {
            m_layout[ eLayout.Hp ].SetText( currentInfo.hp.ToString(), "+" + sub.hp );
        }
        if ( sub.defense > 0.0f ) {
            m_layout[ eLayout.Defense ].SetText( currentInfo.defense.ToString( "0.##" ) + "%", "+" + sub.defense.ToString( "0.##" ) + "%" );
        }

        if ( sub.defenseTactic > 0.0f ) {
            m_layout[ eLayout.DefanseTatic ].SetText( currentInfo.defenseTactic.ToString( "0.##" ) + "%", "+" + sub.defenseTactic.ToString( "0.##" ) + "%" );
        }

        // Critical and pierce need a gain above 0.01 rather than above zero, so tiny float
        // differences are not shown.
        if ( sub.critical > 0.01f ) {
            m_layout[ eLayout.Critical ].SetText( currentInfo.critical.ToString( "0.##" ) + "%", "+" + sub.critical.ToString( "0.##" ) + "%" );
        }

        if ( sub.pierce > 0.01f ) {
            m_layout[ eLayout.Pierce ].SetText( currentInfo.pierce.ToString( "0.##" ) + "%", "+" + sub.pierce.ToString( "0.##" ) + "%" );
        }

        if ( sub.training_cnt > 0 ) {
            m_layout[ eLayout.Train ].SetText( currentInfo.training_cnt + "/" + currentInfo.training_cnt_to_next, "+" + sub.training_cnt );
        }
    }

    public void SetUI_AdditionalTrain ( Net.CardData _cardData ) {
        this.InitOnce();

        var cInfo = GameUtil.GetHeroStatInfo( _cardData );

        m_layout.Values.ToList().ForEach( it => {
            it.gameObject.SetActive( false );
        } );

        // Pierce and Train are never set here, so they stay hidden after the loop above.
        m_layout[ eLayout.Hp ].SetText( cInfo.hp.ToString(), "+0" );
        m_layout[ eLayout.Defense ].SetText( cInfo.defense.ToString( "0.##" ) + "%", "+0%" );

        m_layout[ eLayout.DefanseTatic ].SetText( cInfo.defenseTactic.ToString( "0.##" ) + "%", "+0%" );

        m_layout[ eLayout.Critical ].SetText( cInfo.critical.ToString( "0.##" ) + "%", "+0%" );
    }
}
