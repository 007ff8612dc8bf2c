/// <summary>
/// Extension methods that resolve display text for game table rows by looking up the string-table
/// row with the same ID, or a referenced ID, in the static TBL.Container tables. The card,
/// card-string and tactic-guide methods share one scheme: they take the card's SpellPower, and when
/// Buff_ID is positive and the buff row exists, they also take the buff's LifeTurn and any positive
/// buff SpellPower, then pass these as {0} and {1} to string.Format. The other methods return a
/// field directly, some through map and some through GetData with an empty-string result when the
/// row is null. SetTooltip writes text back into the shared table.
/// </summary>
public static class TableLocalize
{
    /// <summary>
    /// Looks the card's ID up in the card string table through map, so the data row and the string
    /// row share one ID.
    /// </summary>
    public static string Text_Name (this TBL.DataTable.Card thisCard)
    {
        return TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.map[thisCard.ID].Name;
    }

    /// <summary>
    /// Fills the ability text's {0} with spell power and {1} with the buff's turn count. Example:
    /// SpellPower 3 and Buff_ID 12, whose row has SpellPower 5 and LifeTurn 2, gives Format(text,
    /// 5, 2); with Buff_ID 0 it gives Format(text, 3, 0).
    /// </summary>
    public static string Text_AbillityDesc (this TBL.DataTable.Card thisCard)
    {
        int spellPower = thisCard.SpellPower;
        // Stays 0 when the card has no buff or the buff row is null, so {1} then prints 0.
        int buffLife = 0;
        
		if( thisCard.Buff_ID > 0)
		{
            TBL.DataTable.Buff buffData = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(thisCard.Buff_ID);
            if (buffData != null)
            {
                buffLife = buffData.LifeTurn;
				// A buff SpellPower of 0 or less keeps the card's own value.
				if(buffData.SpellPower > 0)
				{
					spellPower = buffData.SpellPower;
				}					
            }
		}

        return string.Format(TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(thisCard.ID).AbillityDesc, spellPower, buffLife);
    }

    /// <summary>
    /// Derives its arguments the same way as Text_AbillityDesc on the data card, but applies them
    /// to the CardDescDetail format string.
    /// </summary>
    public static string Text_CardDescDetail ( this TBL.DataTable.Card thisCard)
    {
        int spellPower = thisCard.SpellPower;
        int buffLife = 0;
        
		if( thisCard.Buff_ID > 0)
		{
            TBL.DataTable.Buff buffData = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(thisCard.Buff_ID);
            if (buffData != null)
            {
                buffLife = buffData.LifeTurn;
				if(buffData.SpellPower > 0)
				{
					spellPower = buffData.SpellPower;
				}					
            }
		}

        return string.Format(TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(thisCard.ID).CardDescDetail, spellPower, buffLife);
    }

    /// <summary>
    /// Works from the string-table side. The data card with the same ID supplies SpellPower and
    /// Buff_ID, and this row's own AbillityDesc is the format string, so the output matches the
    /// data-card overload.
    /// </summary>
    public static string Text_AbillityDesc(this TBL.StringTable.Card thisCard)
    {
        // The result is dereferenced directly, so a string row needs a data-card row with the same
        // ID.
        TBL.DataTable.Card cardCsv = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(thisCard.ID);

        int spellPower = cardCsv.SpellPower;
        int buffLife = 0;

        if (cardCsv.Buff_ID > 0)
        {
            TBL.DataTable.Buff buffData = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(cardCsv.Buff_ID);
            if (buffData != null)
            {
                buffLife = buffData.LifeTurn;
                if (buffData.SpellPower > 0)
                {
                    spellPower = buffData.SpellPower;
                }
            }
        }

        return string.Format(thisCard.AbillityDesc, spellPower, buffLife);
    }

    /// <summary>
    /// Counterpart of the data-card Text_CardDescDetail for a string row, built the same way.
    /// </summary>
    public static string Text_CardDescDetail(this TBL.StringTable.Card thisCard)
    {
        TBL.DataTable.Card cardCsv = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(thisCard.ID);

        int spellPower = cardCsv.SpellPower;
        int buffLife = 0;

        if (cardCsv.Buff_ID > 0)
        {
            TBL.DataTable.Buff buffData = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(cardCsv.Buff_ID);
            if (buffData != null)
            {
                buffLife = buffData.LifeTurn;
                if (buffData.SpellPower > 0)
                {
                    spellPower = buffData.SpellPower;
                }
            }
        }

        return string.Format(thisCard.CardDescDetail, spellPower, buffLife);
    }


	/// <summary>
	/// The numbers come from the card named by TacticTID, while the format text comes from a tactic
	/// guide string row chosen by TacticStringID, so the two IDs need not match.
	/// </summary>
	public static string Text_TacticString (this TBL.GeneralCard.TacticGuide thisCard)
    {
        TBL.DataTable.Card cardCsv = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(thisCard.TacticTID);

        int spellPower = cardCsv.SpellPower;
        int buffLife = 0;

        if (cardCsv.Buff_ID > 0)
        {
            TBL.DataTable.Buff buffData = TBL.Container<TBL.DataTable.BuffManager, TBL.DataTable.Buff, int>.GetData(cardCsv.Buff_ID);
            if (buffData != null)
            {
                buffLife = buffData.LifeTurn;
                if (buffData.SpellPower > 0)
                {
                    spellPower = buffData.SpellPower;
                }
            }
        }
        return string.Format(TBL.Container<TBL.StringTable.TacticGuideManager, TBL.StringTable.TacticGuide, int>.GetData(thisCard.TacticStringID).Text, spellPower, buffLife);
    }


    // ------------------------------------------------------------------------------------
    // SkillAndItem
    
    public static string Text_Name( this TBL.DataTable.SkillAndItem thisObj )
    {
        // The raw name may itself be a format string whose {0} receives another row's name.
        string origString = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.map[thisObj.ID].Name;

        if (thisObj.ReferType == 1) //이 SkillAndItem은 스트링에서 CardTable에서 Name을 참고한다는 뜻.
        {
            // ReferTID names the row whose name fills {0}. For example, a name string "Upgrade
            // {0}" with ReferType 1 pointing at a card named "Fire" gives "Upgrade Fire".
            string strName = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.map[thisObj.ReferTID].Name;
            return string.Format(origString, strName);
        }
        else if(thisObj.ReferType == 2) //이 SkillAndItem은 스트링에서 SkillAndItemTable에서 Name을 참고한다는 뜻.
        {
            string strName = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.map[thisObj.ReferTID].Name;
            return string.Format(origString, strName);
        }

        // Any other ReferType, including 0, returns the raw name without formatting, so any braces
        // in it stay as they are.
        return origString;
    }

    public static string Text_ItemDetail( this TBL.DataTable.SkillAndItem thisObj )
    {
        return TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.map[thisObj.ID].ItemDetailText;
    }

    public static string Text_AbillityDesc( this TBL.DataTable.SkillAndItem thisObj )
    {
        return TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.map[thisObj.ID].AbillityDesc;
    }
    public static string Text_AbillitySub( this TBL.DataTable.SkillAndItem thisObj )
    {
        return TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.map[thisObj.ID].AbillitySub;
    }
    // ------------------------------------------------------------------------------------
    // CashShop

    public static string Text_CashItem_Title(this TBL.DataTable.CashShop thisObj)
    {
        return TBL.Container<TBL.StringTable.CashShopManager, TBL.StringTable.CashShop, int>.map[thisObj.ID].CashItem_Title;
    }
    public static string Text_CashItem_Desc(this TBL.DataTable.CashShop thisObj)
    {
        return TBL.Container<TBL.StringTable.CashShopManager, TBL.StringTable.CashShop, int>.map[thisObj.ID].CashItem_Desc;
    }

    // ------------------------------------------------------------------------------------
    // ChallengeTable

    public static string Text_StageName(this TBL.ChallengeTable.Challenge thisObj)
    {
        // GetData may return null here, and that case gives an empty string instead of a name.
        TBL.StringTable.Challenge challengeStringData = TBL.Container<TBL.StringTable.ChallengeManager, TBL.StringTable.Challenge, int>.GetData(thisObj.ID);

		string strResult = string.Empty;
		if(null == challengeStringData)
		{
			return strResult;
		}		

        return challengeStringData.StageName;
    }
    public static string Text_BriefText(this TBL.ChallengeTable.Challenge thisObj)
    {
        TBL.StringTable.Challenge challengeStringData = TBL.Container<TBL.StringTable.ChallengeManager, TBL.StringTable.Challenge, int>.GetData(thisObj.ID);

		string strResult = string.Empty;
		if(null == challengeStringData)
		{
			return strResult;
		}

        return challengeStringData.BriefText;
    }

    // ------------------------------------------------------------------------------------
    // DataTable.Quest, StringTable.Quest
    public static string Text_Name(this TBL.DataTable.Quest thisObj) 
    {
        return TBL.Container<TBL.StringTable.QuestManager, TBL.StringTable.Quest, int>.map[thisObj.ID].Name;
    }

    public static string Text_Detail(this TBL.DataTable.Quest thisObj)
    {
        return TBL.Container<TBL.StringTable.QuestManager, TBL.StringTable.Quest, int>.map[thisObj.ID].Detail;
    }


    // ------------------------------------------------------------------------------------
    // TutorialTable

    public static string Text_Tooltip(this TBL.TutorialTable.Tutorial thisObj) 
    {
        // A StringID that converts to zero or less means the step has no tooltip, so the method
        // returns an empty string before any lookup.
        var stringID = Util.ConvertToInt32(thisObj.StringID); 
        if(stringID <=0)
            return string.Empty;

        var stringTable = TBL.Container<TBL.StringTable.StringTableManager, TBL.StringTable.StringTable, int>.GetData(stringID); 
        
        string strResult = string.Empty;
        if(null == stringTable)
        {
            return strResult;
        }

        return stringTable.Text;
    }
    /// <summary>
    /// Writes the text into the shared string-table row, so later Text_Tooltip calls for any
    /// tutorial with the same StringID return the new value. If no row exists, nothing changes.
    /// </summary>
    public static void SetTooltip(this TBL.TutorialTable.Tutorial thisObj, string _value)
    {
        var stringID = Util.ConvertToInt32(thisObj.StringID);
        var stringTable = TBL.Container<TBL.StringTable.StringTableManager, TBL.StringTable.StringTable, int>.GetData(stringID);

        if (null == stringTable)
        {
            return;
        }

        stringTable.Text = _value;
    }

}
