/*
 * Shows a hero card's three skill classes, each as a glow image and a name text tinted with that
 * class's color. InitOnce finds the three HeroSkillClassIcon children once. ShowUI casts the
 * card's SkillClass1 to SkillClass3 to eSkillClass and paints each slot through SetSkillClassInfo.
 */
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.DataTable;

/// <summary>
/// UIHeroSkillClassGrid.cs
/// 영웅 스킬별 타입 그리드
/// </summary>
public class UIHeroSkillClassGrid : MonoBehaviour
{
    class SkillClassInfo
    {
        public Image   glow;
        public Text    skill_class_name;
    }


    bool is_inited;

    SkillClassInfo SkillClassInfo_01 = new SkillClassInfo();
    SkillClassInfo SkillClassInfo_02 = new SkillClassInfo();
    SkillClassInfo SkillClassInfo_03 = new SkillClassInfo();

    public void InitOnce()
	{
		if (is_inited)
			return;


        SkillClassInfo_01.glow                     = SoulzUnityExtention.FindChild<Image>(transform, "HeroSkillClassIcon01/Glow");
        SkillClassInfo_01.skill_class_name         = SoulzUnityExtention.FindChild<Text>(transform, "HeroSkillClassIcon01/Class_text");

        SkillClassInfo_02.glow                     = SoulzUnityExtention.FindChild<Image>(transform, "HeroSkillClassIcon02/Glow");
        SkillClassInfo_02.skill_class_name         = SoulzUnityExtention.FindChild<Text>(transform, "HeroSkillClassIcon02/Class_text");

        SkillClassInfo_03.glow                     = SoulzUnityExtention.FindChild<Image>(transform, "HeroSkillClassIcon03/Glow");
        SkillClassInfo_03.skill_class_name         = SoulzUnityExtention.FindChild<Text>(transform, "HeroSkillClassIcon03/Class_text");

        is_inited = true;
	}

    public void ShowUI(Card cd)
    {
        InitOnce();

        // A null card leaves the three slots showing whatever they showed before.
        if (cd == null)
            return;


        SetSkillClassInfo(SkillClassInfo_01, (eSkillClass)cd.SkillClass1);
        SetSkillClassInfo(SkillClassInfo_02, (eSkillClass)cd.SkillClass2);
        SetSkillClassInfo(SkillClassInfo_03, (eSkillClass)cd.SkillClass3);
    }

    public void HideUI()
    {
        UIUtil.SetActive(this.gameObject, false);
    }

    void SetSkillClassInfo(SkillClassInfo info, eSkillClass skill_type)
    {
        if (info == null)
            return;

        // The same table color tints both the glow and the label.
        Color colorVal = TableUtil.GetSkillClassColor(skill_type);

        info.glow.color                = colorVal;
        info.skill_class_name.color    = colorVal;
        // Shows the enum member name directly, not a string-table text.
        info.skill_class_name.text     = skill_type.ToString();
    }

}
