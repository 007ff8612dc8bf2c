/// <summary>
/// Plain result holders for the hero training checks and soul item upgrade checks, plus a hero stat
/// struct that can subtract one snapshot from another. HeroTrainableResult decides whether the
/// train-all button shows from its state, its remaining count, its tier flags and the pieces the
/// caller has.
/// </summary>
public class HeroTrainableResult
{
    public eTrainableState state;
    public int remainTrainCount;
    public int priceTrain_Stone;
    public int priceTrain_Piece;
    public int priceTrainAll_Piece;
    public int priceTrainAll_Stone;
    public bool isAlreadyMaxTier;
    public bool isAllTrainedCurrentTier;

    public int needHeroPieces;
    public int needUserGrade;
    public bool canTrainAll;

    /// <summary>
    /// Shows the button only when state is CanTrain, the hero is not both at max tier and fully
    /// trained, more than one train remains, and the pieces held at least cover the train-all
    /// price. For example, with 3 remaining and a price of 10, holding 10 pieces gives true.
    /// </summary>
    public bool IsShowTranAllButton(int _have_piect_cnt)
    {
        return state == eTrainableState.CanTrain && !IsMaxTierAndAlltrained()
            && remainTrainCount > 1 && _have_piect_cnt >= priceTrainAll_Piece;
    }

    public bool IsMaxTierAndAlltrained()
    {
        return isAlreadyMaxTier && isAllTrainedCurrentTier;
    }
}

public class CanUpgradeSoulItemInfo
{
    public eCanUpgradeResult_SoulItem result;
    public int needTrainCount;
}

public struct HeroStatInfo
{
    public int hp;
    public float defense;
    public float defenseTactic;
    public float critical;
    public float pierce;
    public int training_cnt;
    public int training_cnt_to_next;

    public HeroStatInfo Subtract(HeroStatInfo _other)
    {
        // training_cnt_to_next is not subtracted, so it stays 0 in the result.
        HeroStatInfo _tmpInfo = new HeroStatInfo();

        _tmpInfo.hp = hp - _other.hp;
        _tmpInfo.defense = defense - _other.defense;
        _tmpInfo.defenseTactic = defenseTactic - _other.defenseTactic;
        _tmpInfo.critical = critical - _other.critical;
        _tmpInfo.pierce = pierce - _other.pierce;
        _tmpInfo.training_cnt = training_cnt - _other.training_cnt;

        return _tmpInfo;
    }
}
