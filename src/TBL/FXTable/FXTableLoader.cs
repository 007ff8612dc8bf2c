using System;
using System.IO;
using UnityEngine;

namespace TBL.FXTable
{
	#region Effect
	[Serializable]
	public class Effect : ITBL<int>
	{
		public int		ID;
		public string		Path;		// 로딩해야 할 이펙트 파일
		public string		SoundPath;		// 로딩해야 할 사운드 파일
		public float		SoundDelay;		// 사운드 출력 지연시간
		public int		Loop;		// 루프 여부
		public int		Local;		// 카메라가 움직일때. 이펙트가 함께 이동할 것인가.
		public string		AttachName;		// Hand, Head, Body, Foot, Weapon
		public float		PosX;		// X 오프셋
		public float		PosY;		// Y 오프셋
		public float		PosZ;		// Z 오프셋
		public float		Pull;		// 이펙트 강제 회전 관련.
		public int		BillboardY;		// Y축 회전 시키기(Billboard)
				
		public int TBL_ID { get { return ID; } }
		
		public Effect ShallowCopy()
		{
			return (Effect)this.MemberwiseClone();
		}
	}
		
	public class EffectManager : Container<EffectManager, Effect, int> {}
	#endregion
	#region CameraDirection
	[Serializable]
	public class CameraDirection : ITBL<int>
	{
		public int		ID;
		public int		StartType;		// 0:none.
		public float		StartPosX;		// 위치값 offset
		public float		StartPosY;
		public float		StartPosZ;
		public float		StartRotX;		// 각도 offset
		public float		StartRotY;
		public float		StartRotZ;
		public float		StartMoveSpeed;		// 위치 보정시 속도 (초당 1M 미만일시 부드러운 카메라전환)
		public int		EndType;		// none.
		public float		EndPreMoveTime;		// fov 초기화전 프리 모션 시간 공백 부여 (ex 스킬 종료시 fov 초기화 전에 카메라 연출 시간)
	
		public int TBL_ID { get { return ID; } }
		
		public CameraDirection ShallowCopy()
		{
			return (CameraDirection)this.MemberwiseClone();
		}
	}
		
	public class CameraDirectionManager : Container<CameraDirectionManager, CameraDirection, int> {}
	#endregion
	#region Skill
	[Serializable]
	public class Skill : ITBL<int>
	{
		public int		ID;
		public string		ItemTypeDec;		// 설명(기획사용)
		public int		SkillPriority;		// 스킬 우선순위
		public string		SkillStart_Trigger;		// 스킬시작 모션 이름
		public float		SkillStart_Duration;		// 스킬시작시 해당 이펙트가 출력될 시간(이펙트 지속 시간)
		public string		SkillAction_Trigger;		// 스킬 모션 이름
		public float		SkillAction_DamageDelay;		// 스킬 Damage Delay (HealthManager에서 -1로 설정시 Delay가계산됨)
		public float		SkillStart_EffectDelay;		// 스킬시작시 해당 이펙트가 지연 출력되는 시간
		public int		SkillStart_EffectID;		// 스킬시작시 해당 이펙트 자원
		public int		SkillStart_EffectAttachRoot;		// Hand, Head, Body, Foot, Weapon
		public float		SkillStart_SoundDelay;		// 스킬시작시 해당 사운드가 지연 출력되는시간
		public string		SkillStart_SoundPath;		// 스킬시작 사운드
		public float		SkillAction_TargetEffectDelay;		// 막타가 터졌을때 출력될 이펙트 지연시간
		public int		SkillAction_TargetEffectID;		// 막타가 터졌을때 출력될 이펙트
		public int		AuraEffectID;		// 오라이펙트(평시)
		public string		SkillStart_CameraAnim;		// 스킬시작 카메라 연출 이름
		public int		SkillStart_CameraZoom;		// 스킬시작 카메라 Zoom
		public int		SkillAction_TargetType;		// 랜덤 / 시작 위치 기준 / 중심적으로 / 비칸다
		public int		SkillStart_Sign;		// 늑대 이펙트
		public int		SkillAction_SoldierAttack;
		public string		AbillityDesc;		// 카드 설명창에 보이는 설명
	
		public int TBL_ID { get { return ID; } }
		
		public Skill ShallowCopy()
		{
			return (Skill)this.MemberwiseClone();
		}
	}
		
	public class SkillManager : Container<SkillManager, Skill, int> {}
	#endregion
	#region Card
	[Serializable]
	public class Card : ITBL<int>
	{
		public int		ID;		// 스킬 고유 번호
		public int		CastEffect;		// 스킬 시전 이펙트 (BGL 이펙트 종류)
		public int		CastEffectAttachRoot;		// 이펙트가 어디에 붙을 지에 대한 정의 - Hand, Head, Body, Foot, Weapon
		public string		CastSoundPath;		// 스킬 시전 사운드 (사운드 파일명 적기)
		public float		CastSoundDelay;		// 스킬 시전 사운드 재생 Delay (Sec)
		public float		CastAfterDelay;		// 스킬 캐릭터 비추고 나서 발동 Delay (Sec)
		public float		ZoomINDelay;		// 스킬 캐릭터 줌인 하는 Delay (Sec)
		public float		ZoomOUTDelay;		// 스킬 캐릭터 줌아웃 하는 Delay (Sec)
		public int		ZoomDistance;		// 줌인/줌아웃 거리
		public int		ZoomINSpeed;		// 스킬 시전 카메라 줌인 스피드
		public int		ZoomOUTSpeed;		// 스킬 시전 카메라 줌아웃 스피드
		public string		CameraAnimationClip;		// 스킬 시전 카메라 Animation Clip 명
		public string		TargetTrigger;		// 스킬 카드 시 타겟 정보
		public int		Mirroring;		// 스킬 시전시 반전 움직임 여부
		
		public int TBL_ID { get { return ID; } }
		
		public Card ShallowCopy()
		{
			return (Card)this.MemberwiseClone();
		}
	}
		
	public class CardManager : Container<CardManager, Card, int> {}
	#endregion
	
	/// <summary>
	/// Reads the FX table bundle from a binary TextAsset.
	/// </summary>
	public class Loader
	{
		public static bool Load(TextAsset _textAsset)
		{
			Stream		stream = new MemoryStream(_textAsset.bytes);
			BinaryReader	reader = new BinaryReader(stream);
			
			bool	bRet = LoadBinary(reader);
			
			stream.Close();
			reader.Close();
			
			return bRet;
		}
		
		/// <summary>
		/// The header Int32 is skipped. The order Effect, CameraDirection, Skill, Card must match
		/// the file; reordering shifts every later table.
		/// </summary>
		public static bool LoadBinary(BinaryReader _br)
		{
			_br.ReadInt32();
		
			if(!EffectManager.Instance.Load(_br)) return false;
			if(!CameraDirectionManager.Instance.Load(_br)) return false;
			if(!SkillManager.Instance.Load(_br)) return false;
			if(!CardManager.Instance.Load(_br)) return false;
			
			return true;
		}
	}

}
