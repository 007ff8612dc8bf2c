/*
 * Shows team movement and attack markers on a unit. InitOnce finds the four marker children by
 * name and turns this component off, leaving the GameObject active. SetData then shows one team's
 * pair according to the flags and always hides the other pair.
 */
using UnityEngine;

public class TeamIndicator : MonoBehaviour {

    public Renderer m_moveTeam_1;
    public Transform m_attackTeam_1;

    public Renderer m_moveTeam_2;
    public Transform m_attackTeam_2;

	bool is_inited;
	public void InitOnce()
	{
		if (is_inited)
			return;
		m_moveTeam_1 = SoulzUnityExtention.FindChild<Renderer>(this.transform, "team_1");
		m_attackTeam_1 = SoulzUnityExtention.FindChild<Transform>(this.transform, "team_1_attackReady");

		m_moveTeam_2 = SoulzUnityExtention.FindChild<Renderer>(this.transform, "team_2");
		m_attackTeam_2 = SoulzUnityExtention.FindChild<Transform>(this.transform, "team_2_attackReady");
		// Disabling the component stops Unity callbacks only; SetData still works when called
		// directly.
		this.enabled = false;
		is_inited = true;
	}

    public void SetData( int team_id, bool can_attack, bool can_move )
    {
        InitOnce();
        gameObject.SetActive(true);
        // Opponent units use the team_2 markers and all others use team_1, whatever the raw team
        // id.
        if (BattlenetController.Instance.IsOpponentUser(team_id))
        {
            this.m_moveTeam_1.gameObject.SetActive(false);
            this.m_attackTeam_1.gameObject.SetActive(false);

            this.m_moveTeam_2.gameObject.SetActive(can_move);
            this.m_attackTeam_2.gameObject.SetActive(can_attack);
        }
        else
        {
            this.m_moveTeam_1.gameObject.SetActive(can_move);
            this.m_attackTeam_1.gameObject.SetActive(can_attack);

            this.m_moveTeam_2.gameObject.SetActive(false);
            this.m_attackTeam_2.gameObject.SetActive(false);
        }
    }
}
