//=====================================================================
// 구글 플레이 리포트
/*
주의사항
최초에 안드로이드 Build셋팅으로 한번 빌드 해야함.

외부 파일 추가
1 goog_unity_plugin_vendor_name_packge_v5.0.3.unitypackage

https://github.com/playgameservices/play-games-plugin-for-unity
*/
//=====================================================================



using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using TBL;
using ChallengeTable = TBL.ChallengeTable;



public class GooglePlayManager : MonoBehaviour
{
	private bool m_inited = false;
	private static GooglePlayManager instance = null;
	//인스턴스
	private static GameObject container;
	//인스턴스 겍체
	public bool m_wasSignInWhenAppInit = false;
	public bool m_wasSignInWhenChallengeEnd = false;
	//앱 초기화후에 로그인을 하였는지여부

	
	static Action<bool>		cof = null;
	static Action<bool>		cog = null;





	//=================================================================
	// 활성화 여부
	private bool EnablePgs ()
	{
		// Always true, so none of the guards that call this ever skip.
		return true;
	}



	//=================================================================
	//
	public void Initialize ()
	{
		if (!EnablePgs()) {
			return;		//_PGS 기능전체 비활성화
		}		
		
		// Repeat calls return here, so the platform is configured and activated only once.
		if (m_inited) {
			return;
		}
		
		//
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance (config);		
		PlayGamesPlatform.DebugLogEnabled = SoulzMain.IsShowLog();
		PlayGamesPlatform.Activate ();

		//
		m_inited = true;
	}




	//=================================================================================
	public static GooglePlayManager getInstance()
	{
		//인스턴스가 없으면 새로 만든다
		if (instance == null)
		{
			//빈게임오브젝트 생성
			container = new GameObject();
			container.name = typeof(GooglePlayManager).ToString();
			
			//생성된 게임오브젝트에 스크립트 컴포넌트를 삽입
			instance = container.AddComponent(typeof(GooglePlayManager)) as GooglePlayManager;
		}

		//인스턴스를 반환
		return instance;
	}


	


	//=================================================================================
	//
	public void	SignIn (Action<bool> _callback)
	{		
		if (!EnablePgs()) {
			if (_callback != null)
				_callback   ( false );		//_PGS 기능전체 비활성화
			return;		
		}
		


		// Off Android the callback gets false at once and Authenticate is never called.
		if( Application.platform != RuntimePlatform.Android  )
		{
			if (_callback != null)
				_callback   ( false );
			return;
		}

		// GooglePlay에 로그인합니다. 결과 알림을 받고 싶다면 콜백 메서드를 전달해 준다. 
		Social.localUser.Authenticate ((bool __success, string __arg1) => {
			if (_callback != null)
				_callback   ( __success );
		});
	}
	//=================================================================================
	public void	SignOut()
	{
		if (!EnablePgs()) {
			return;		//_PGS 기능전체 비활성화
		}
		
		
		// The cast below needs Initialize to have run, since Activate is what makes
		// PlayGamesPlatform the active Social platform.
		if (!Social.localUser.authenticated) {
			return;
		}


		((PlayGamesPlatform) Social.Active).SignOut();
	}



	//=================================================================================
	//
	public void ShowQuestActivity()
	{
		if (!EnablePgs()) {
			return;		//_PGS 기능전체 비활성화
		}
		
		
		//
		if( Application.isEditor )
		{
			// The editor has no achievements screen, so a notice is shown instead.
			UIManager.Instance.LogSystemMsg( TableUtil.GetString( eStringID.HACK_NOT_WORK_IN_EDITOR ) );			
			return;
		}
		

		
		//
		Social.ShowAchievementsUI ();
	}



	//=================================================================================
	// _id 가 보여지지 않은도전과제(업적)을 보이기 위해 수행
	public void AchievementsUnlockChallenge( bool _isClear , bool _isAlreadyClear , ChallengeTable.Challenge _tblChall )
	{
		if (!EnablePgs()) {
			return;		//_PGS 기능전체 비활성화
		}
		


		if( Application.platform != RuntimePlatform.Android  )
		{
			// 구글 플레이에서 매뉴얼 플랫폼 도전과제 설정되어있음.
			// Hide 불가
			return;
		}



		if( _isClear == false )
			return;
		if( _tblChall == null )
			return;


		
		//		
		if (_tblChall.ModeTypeToEnum() != eSingleModeType.Challenge)
		{
			return;
		}


		//
		if (_tblChall.DisplayNum == 5)
		{
			// Each milestone maps to one fixed achievement ID; display numbers other than 5, 10,
			// 15 and 20 unlock nothing.
			AchievementUnlocking("CgkI0YXQk7wQEAIQAg");		// 일등!							// 게시 매우 쉬움 20	5
		}
		else if (_tblChall.DisplayNum == 10)
		{
			AchievementUnlocking("CgkI0YXQk7wQEAIQAw");		// 대단해요!						// 게시 매우 쉬움 40	10
		}
		else if (_tblChall.DisplayNum == 15)
		{
			AchievementUnlocking("CgkI0YXQk7wQEAIQBA");		// 굉장해요!						// 게시 매우 쉬움 80	15
		}
		else if (_tblChall.DisplayNum == 20)
		{
			AchievementUnlocking("CgkI0YXQk7wQEAIQBQ");		// 전설을 뛰어넘어!					// 게시 매우 쉬움 60	20
		}
	}



	//=================================================================================
	// 구글 플레이에 친구추가 했을때 한번 보내줌.
	public void AchievementsUnlockAddFriend()
	{
		if (!EnablePgs()) {
			return;		//_PGS 기능전체 비활성화
		}
		
		if( Application.platform != RuntimePlatform.Android )
		{
			// 구글 플레이에서 매뉴얼 플랫폼 도전과제 설정되어있음.
			// Hide 불가
			return;
		}


		//--------------------------------------------------------------------		
		if (SoulzMain.Instance.m_pgsAddFriendNeed == false)
		{
			return;
		}


		//--------------------------------------------------------------------
		if (SoulzMain.Instance.m_pgsAddFriendCallCount > 0)
		{
			//한번만 불러준다.
			return;
		}



		//--------------------------------------------------------------------
		SoulzMain.Instance.m_pgsAddFriendNeed = false;
		// The flag is cleared and the count raised before reporting, so a repeat call returns
		// early even if this report fails.
		SoulzMain.Instance.m_pgsAddFriendCallCount++;
		AchievementUnlocking("CgkI0YXQk7wQEAIQBg");			// 발이 넓은	게시 매우 쉬움 80	15
	}



	//=================================================================================
	// 정체를 밝힘 : 리스트에는 보여도 LOCK상태.
	private void AchievementRevealing( string _id )
	{
		if (!EnablePgs()) {
			return;		//_PGS 기능전체 비활성화
		}
		
		
		string	achievementID	= _id;
		// A progress of 0.0 only reveals a hidden achievement; it stays locked in the list.
		double	progress		= 0.0;

		
		//		
		if (cof == null) {
			cof = (bool __succcess) => {
			};
		}

		
		
		
		Action<bool> rec = cof;
		Social.ReportProgress (achievementID, progress, rec );
	}


	//=================================================================================
	// Unlock는 해당 업적을 달성했음을 표시한다. 업적 상태를 해금됨으로 설정한다. Hidden업적이라면, 일반 업적으로 변경도된다.
	private void AchievementUnlocking( string _id )
	{
		if (!EnablePgs()) {
			return;		//_PGS 기능전체 비활성화
		}
		

		string	achievementID	= _id;
		// A progress of 100.0 unlocks the achievement, which also makes a hidden one visible; this
		// differs from AchievementRevealing, which sends 0.0.
		double	progress		= 100.0;
		
		
		
		//		
		if (cog == null) {
			// One empty callback is created on first use and shared by every unlock, so report
			// results are ignored.
			cog = (bool __succcess) => {
			};
		}

		
		
		
		Action<bool> rec = cog;
		Social.ReportProgress (achievementID, progress, rec );
	}

}
