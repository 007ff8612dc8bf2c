using System;
using UnityEngine;

namespace TBL.MatchingTable
{
	#region BattleGrade
	/// <summary>
	/// A rank grade row keyed by grade.
	/// </summary>
	[Serializable]
	public class BattleGrade : ITBL<int>
	{
		public int		ID;		// 랭크 등급
		public int		RankGradePack;		// 보상 묶음
		public int		MatchingStartRange;		// 초기 매치 시 탐색 범위
		public int		MinMMR;		// 랭킹 보드에 진입을 위한 최소 경험치
		public int		MaxMMR;		// 강등전 방지를 위해 지급되는 유예기간 경험치
		public int		StartMMR;		// 신규 or 초기화 시 NPC 알고리즘 적용 기준
		public int		UpMMR;		// 윈 점수
		public int		DownMMR;		// 루즈 점수
		public int		Kfactor;		// 랭크별 1승당 흭득 경험치
		public string		GradeIcon;		// 7티어를 구분하는 RankIcon
		// 각 티어를 구분하는 별 텍스쳐 아틀라스
		public string		StarIcon;		// Star
		// 1계급 당 3성을 만들기 위한 R,G,B,A
		public string		StarColor;
		public int		TextString;		// ClientTable::Label 참조
		public int		PackTextString;
		
		public int TBL_ID { get { return ID; } }
		
		public BattleGrade ShallowCopy()
		{
			return (BattleGrade)this.MemberwiseClone();
		}
	}
		
	public class BattleGradeManager : Container<BattleGradeManager, BattleGrade, int> {}
	#endregion
	#region MatchingFlow
	/// <summary>
	/// One step of the matching search; the search range grows by AddRange each tick.
	/// </summary>
	[Serializable]
	public class MatchingFlow : ITBL<int>
	{
		public int		ID;		// 고유 임시 ID
		public int		Delay;		// Delay 시간
		public int		GetCount;		// 사람을 Get할 기회 횟수
		public int		AddRange;		// 1틱마다 증가되는 범위 MMR 값
		
		public int TBL_ID { get { return ID; } }
		
		public MatchingFlow ShallowCopy()
		{
			return (MatchingFlow)this.MemberwiseClone();
		}
	}
		
	/// <summary>
	/// No Loader is defined in this file, so these managers have to be filled from elsewhere.
	/// </summary>
	public class MatchingFlowManager : Container<MatchingFlowManager, MatchingFlow, int> {}
	#endregion

}
