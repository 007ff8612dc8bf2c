/// <summary>
/// Plain data holder for the result of a finished single battle: the currency and experience
/// gained, up to three award cards with their piece counts, and quest and special-item updates.
/// </summary>
public class EndSingleBattleData
{
    public System.Collections.Generic.Dictionary<int, Net.QuestData> update_quest;
    public System.Collections.Generic.List<Net.SpecialItemData> new_special_items;
    public int soul_gold;
    public int soul_stone;
    public Net.CardData card0;
    public Net.CardData card1;
    public Net.CardData card2;
    public int award0_count;
    public int award1_count;
    public int award2_count;
    public int add_exp;
    public int exp;
}
