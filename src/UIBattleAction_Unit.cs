/*
 * Fills one unit slot of a battle log entry. InitOnce caches the Hero and Troop children once, and
 * SetData shows the hero portrait only for ids DefineValue.IsHero accepts, then turns on at most
 * one troop icon matching the job.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;


public class UIBattleAction_Unit : MonoBehaviour
{

    private GameObject m_hero;
    private Image m_heroIllust;

    private GameObject m_troop_Spear;
    private GameObject m_troop_Archer;
    private GameObject m_troop_Rider;

    private bool is_inited;

	public void InitOnce ()
	{
        if (is_inited)
            return;

        m_hero = transform.Find("Hero").gameObject;
        m_heroIllust = transform.FindChild<Image>("Hero/Image");

        m_troop_Spear = transform.Find("Troop/Spear").gameObject;
        m_troop_Archer = transform.Find("Troop/Archer").gameObject;
        m_troop_Rider = transform.Find("Troop/Rider").gameObject;

        is_inited = true;
	}
	
    public void SetData(int _heroTid, eJobClass _job)
    {
        InitOnce();

        // The card row is fetched for every id but read only in the hero branch, where its icon
        // name picks the sprite.
        Card cDATA = TBL.Container<CardManager, Card, int>.GetData(_heroTid);

        if(DefineValue.IsHero(_heroTid))
        {
            m_hero.SetActive(true);
            m_heroIllust.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, cDATA.Illustration_icon);
        }
        else
            m_hero.SetActive(false);

        // Every icon is set on or off on each call, so a reused slot keeps no earlier job's icon;
        // a job outside these three leaves all hidden.
        m_troop_Spear.SetActive(_job == eJobClass.Spear);
        m_troop_Archer.SetActive(_job == eJobClass.Archer);
        m_troop_Rider.SetActive(_job == eJobClass.Rider);
    }

}
