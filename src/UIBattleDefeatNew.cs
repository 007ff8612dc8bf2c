/*
 * Shows the defeat popup. It sets a result message chosen by win type, plays the lose sound,
 * optionally shows the player's grade and MMR, shows the MMR change, and then hands HideUISelf to
 * WaitCoroutine with the defeat duration. ShowUIHelper packs five values into an object array, and
 * ShowUI unpacks them by position.
 */
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class UIBattleDefeatNew : UIPopupBase
{
    private Text m_text;

    private GameObject m_battleGradeRoot;

    private UIBattleGrade m_battleGrade;

    private Text m_battleMMR;

    private Text m_battleAddMMR;
    private GameObject m_battleAddMMR_Root;

    private bool m_inited = false;

    public override void InitOnce()
    {
        if (m_inited) return;

        base.InitOnce();

        m_text = transform.FindChild<Text>("ImageGrid/Text");
        m_battleGradeRoot = transform.Find("BattleGrade").gameObject;
        m_battleGrade = transform.Find("BattleGrade/UIPart_BattleGrade").gameObject.AddComponent<UIBattleGrade>();
        m_battleMMR = transform.FindChild<Text>("BattleGrade/MMR_Point/MMR_Point");
        m_battleAddMMR_Root = transform.Find("BattleGrade/MMR_Point/AddMMR").gameObject;
        m_battleAddMMR = transform.FindChild<Text>("BattleGrade/MMR_Point/AddMMR/AddMMR_Point");

        m_inited = true;
    }

    public static void ShowUIHelper(int _winType, bool _showGrade, int _pre_mmr, int _target_mmr, int _target_grade)
    {
        // The order here must match the casts in ShowUI: win type, show-grade flag, previous MMR,
        // new MMR, then grade. The ints are boxed, so ShowUI's unboxing casts match.
        UIManager.Instance.ShowUI_N<UIBattleDefeatNew>(new object[] { _winType, _showGrade, _pre_mmr, _target_mmr, _target_grade });
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        int winType = (int)_params[0];
        bool showGrade = (bool)_params[1];
        int pre_mmr = (int)_params[2];
        int target_mmr = (int)_params[3];
        int target_grade = (int)_params[4];

        // This string is the fallback for any win type other than 1 to 4.
        string resultText = TableUtil.GetString(1100000606);
        if (winType == 1) resultText = TableUtil.GetString(1100000604);
        else if (winType == 2) resultText = TableUtil.GetString(1100000603);
        else if (winType == 3) resultText = TableUtil.GetString(1100000605);
        else if (winType == 4) resultText = TableUtil.GetString(1100000600);

        m_text.text = resultText;

        SoundManager.Instance.PlaySound(TableUtil.DefineSound.LoseSound);

        // When showGrade is false the whole grade section is hidden, and its texts and grading
        // marker are left untouched.
        m_battleGradeRoot.SetActive(showGrade);
        if(showGrade)
        {
            transform.Find("BattleGrade/GradingBattle").gameObject.SetActive(target_grade == 1);
            if(target_grade == 1)
            {
                // The counter reads the user's battle game count over the number of grading
                // battles from the init data, for example "3/10".
                transform.FindChild<Text>("BattleGrade/GradingBattle/Count_num").text = SoulzData.mainData.t_user.battle_game_count + "/" + TableUtil.InitData.PreGradeBattle.ToString();
            }
            m_battleGrade.SetBattleGrade(target_grade);
            m_battleMMR.text = target_mmr.ToString();
        }

        // The change is computed whether or not the grade section is shown. Positive values get an
        // explicit "+", negative values already carry their minus sign, and zero hides the line.
        // For example, 1200 to 1185 shows "-15".
        int addpoint = target_mmr - pre_mmr;
        if (addpoint > 0)
        {
            m_battleAddMMR_Root.SetActive(true);
            m_battleAddMMR.text = "+" + addpoint;
        }
        else if (addpoint < 0)
        {
            m_battleAddMMR_Root.SetActive(true);
            m_battleAddMMR.text = addpoint.ToString();
        }
        else
        {
            m_battleAddMMR_Root.SetActive(false);
        }
        
        this.WaitCoroutine(TableUtil.DefineDuration.UIBattleLoseDefualt_Duration, HideUISelf);
    }

    /// <summary>
    /// Left empty, so the escape key does nothing on this popup.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
    }
}
