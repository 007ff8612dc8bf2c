/*
 * Adds action buttons to the item info panel and picks which to show from the item's id. InitOnce
 * hooks each button present in the prefab to OnClick_Use, which raises m_Use_Event, and hides the
 * buy buttons and available count. SetUI runs the base setup, then sets the use, level-up, change
 * and no-heroes parts: skills and items depend on which heroes own or can take them, tid 4005
 * shows none, and any other id shows the use button.
 */
using System;
using UnityEngine;
using static Net;
using System.Linq;

public class UIInventoryItemInfo_N : UIItemInfoBase_N {
    private GameObject m_useButton;
    private GameObject m_lvUpButton;
    private GameObject m_lvUpRedDot;
    private GameObject m_changeButton;
    private GameObject m_NoHeros;
    /// <summary>
    /// Raised by all three buttons alike; the listener decides what a click means for the current
    /// item.
    /// </summary>
    public Action m_Use_Event;

    public override void InitOnce () {
        if ( is_inited ) {
            return;
        }

        base.InitOnce();

        // Each button is optional: its holder is stored and its btn_Area hooked only when that
        // child exists, so a missing button leaves the field null and SetUI skips it.
        if ( this.transform.Find("UseButton/btn_Area") != null ) {
            m_useButton = this.transform.Find("UseButton").gameObject;
            this.transform.FindChild<UISoulzButton>( "UseButton/btn_Area" ).onClick.AddListener( OnClick_Use );
        }
        
        if ( this.transform.Find("LvUpButton/btn_Area") != null ) {
            m_lvUpButton = this.transform.Find("LvUpButton").gameObject;
            // The red dot is looked up without a check, so a LvUpButton with btn_Area must also
            // have a RedDot child.
            m_lvUpRedDot = this.transform.Find( "LvUpButton/RedDot" ).gameObject;
            this.transform.FindChild<UISoulzButton>( "LvUpButton/btn_Area" ).onClick.AddListener( OnClick_Use );
        }
        if ( this.transform.Find("Change_button/btn_Area") != null ) {
            m_changeButton = this.transform.Find( "Change_button" ).gameObject;
            this.transform.FindChild<UISoulzButton>( "Change_button/btn_Area" ).onClick.AddListener( OnClick_Use );
        }
        if ( this.transform.Find("NoHeros") != null ) {
            m_NoHeros = this.transform.Find( "NoHeros" ).gameObject;
        }
        if ( this.transform.Find("GoldItemBuy_buttons") !=null ) {
            this.transform.Find( "GoldItemBuy_buttons" ).gameObject.SetActive( false );
        }
        if ( this.transform.Find("AvailCount") != null ) {
            this.transform.Find( "AvailCount" ).gameObject.SetActive( false );
        }
    }

    public override void SetUI () {
        base.SetUI();

        // Skills are tested before items; a tid matching neither falls through to the fixed-id and
        // default branches.
        if ( DefineValue.IsSkillTid( m_tid ) ) // 스킬
        {
            var tbl = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData( m_tid );
            // For SkillClass1 6 a change is offered when any owned hero has a tier above zero, a
            // grade whose ChangeSkill is positive, and none of its three skill slots holding this
            // tid.
            if ( tbl.SkillClass1 == 6 ) {
                // 변경 가능한 스킬 영웅이 있는 경우
                if ( SoulzData.GetCards( CardCategory.Hero ).Exists( x => x.tier > 0 &&
                    TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData( x.tier ).ChangeSkill > 0 &&
                    x.skill1_tid != m_tid &&
                    x.skill2_tid != m_tid &&
                    x.skill3_tid != m_tid ) ) {
                    // Each branch sets all four parts explicitly, so nothing shown for a previous
                    // item carries over.
                    if ( m_useButton != null ) {
                        m_useButton.SetActive( false );
                    }

                    if ( m_lvUpButton != null ) {
                        m_lvUpButton.SetActive( false );
                    }

                    if ( m_changeButton != null ) {
                        m_changeButton.SetActive( true );
                    }

                    if ( m_NoHeros != null ) {
                        m_NoHeros.SetActive( false );
                    }
                }
                else {
                    // No hero can take the skill, so only the no-heroes notice is shown.
                    if ( m_useButton != null ) {
                        m_useButton.SetActive( false );
                    }

                    if ( m_lvUpButton != null ) {
                        m_lvUpButton.SetActive( false );
                    }

                    if ( m_changeButton != null ) {
                        m_changeButton.SetActive( false );
                    }

                    if ( m_NoHeros != null ) {
                        m_NoHeros.SetActive( true );
                    }
                }
            }
            else {
                // 보유중인 스킬 아이템 영웅이 있는 경우
                if ( SoulzData.GetSkillAndItemHasHeros( m_tid ).Count > 0 ) {
                    // Some hero already has this skill: level-up is shown, and its red dot is lit
                    // when GetLevelUpSkillAndItemHasHeros finds any hero for this tid and the
                    // owned count.
                    if ( m_useButton != null ) {
                        m_useButton.SetActive( false );
                    }

                    if ( m_lvUpButton != null ) {
                        m_lvUpButton.SetActive( true );
                    }

                    if ( m_changeButton != null ) {
                        m_changeButton.SetActive( false );
                    }

                    if ( m_NoHeros != null ) {
                        m_NoHeros.SetActive( false );
                    }

                    if ( m_lvUpRedDot != null ) {
                        m_lvUpRedDot.SetActive( SoulzData.GetLevelUpSkillAndItemHasHeros( m_tid, m_itemData.cnt ).Count > 0 );
                    }
                }
                else {
                    // 관련 영웅이 아직 없는 경우(특정 영웅만 사용 가능한 스킬과 같이 예비로 있던 가능)
                    if ( SoulzData.GetChangeSkillHeros( m_tid ).Count > 0 ) {
                        // No hero owns the skill yet, but GetChangeSkillHeros returned some, so
                        // the change button is offered instead.
                        if ( m_useButton != null ) {
                            m_useButton.SetActive( false );
                        }

                        if ( m_lvUpButton != null ) {
                            m_lvUpButton.SetActive( false );
                        }

                        if ( m_changeButton != null ) {
                            m_changeButton.SetActive( true );
                        }

                        if ( m_NoHeros != null ) {
                            m_NoHeros.SetActive( false );
                        }
                    }
                    else {
                        // Neither owners nor candidates exist, so only the no-heroes notice
                        // remains.
                        if ( m_useButton != null ) {
                            m_useButton.SetActive( false );
                        }

                        if ( m_lvUpButton != null ) {
                            m_lvUpButton.SetActive( false );
                        }

                        if ( m_changeButton != null ) {
                            m_changeButton.SetActive( false );
                        }

                        if ( m_NoHeros != null ) {
                            m_NoHeros.SetActive( true );
                        }

                    }
                }
            }
        }
        else if ( DefineValue.IsItemTid( m_tid ) ) // 아이템
        {
            // Items have no change option: with no owning hero only the no-heroes notice is shown,
            // otherwise level-up with the same red dot rule as skills.
            if ( SoulzData.GetSkillAndItemHasHeros( m_tid ).Count <= 0 ) {
                if ( m_useButton != null ) {
                    m_useButton.SetActive( false );
                }

                if ( m_lvUpButton != null ) {
                    m_lvUpButton.SetActive( false );
                }

                if ( m_changeButton != null ) {
                    m_changeButton.SetActive( false );
                }

                if ( m_NoHeros != null ) {
                    m_NoHeros.SetActive( true );
                }
            }
            else {
                if ( m_useButton != null ) {
                    m_useButton.SetActive( false );
                }

                if ( m_lvUpButton != null ) {
                    m_lvUpButton.SetActive( true );
                }

                if ( m_changeButton != null ) {
                    m_changeButton.SetActive( false );
                }

                if ( m_NoHeros != null ) {
                    m_NoHeros.SetActive( false );
                }

                if ( m_lvUpRedDot != null ) {
                    m_lvUpRedDot.SetActive( SoulzData.GetLevelUpSkillAndItemHasHeros( m_tid, m_itemData.cnt ).Count > 0 );
                }
            }
        }
        else if ( m_tid == 4005 ) {
            // Every action part is hidden here, the no-heroes notice included.
            if ( m_useButton != null ) {
                m_useButton.SetActive( false );
            }

            if ( m_lvUpButton != null ) {
                m_lvUpButton.SetActive( false );
            }

            if ( m_changeButton != null ) {
                m_changeButton.SetActive( false );
            }
            if ( m_NoHeros != null ) {
                m_NoHeros.SetActive( false );
            }
        }
        else {
            // Any other tid shows only the use button.
            if ( m_useButton != null ) {
                m_useButton.SetActive( true );
            }

            if ( m_lvUpButton != null ) {
                m_lvUpButton.SetActive( false );
            }

            if ( m_changeButton != null ) {
                m_changeButton.SetActive( false );
            }
            if ( m_NoHeros != null ) {
                m_NoHeros.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Does nothing when no listener is attached.
    /// </summary>
    private void OnClick_Use () {
        if ( m_Use_Event != null ) {
            m_Use_Event();
        }
    }
}
