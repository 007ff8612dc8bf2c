/*
 * Starts the IntroAnimation_Main clip at one of four entries of startTime, picked at random.
 * Public methods each set the start or ready trigger on one of eight character Animators.
 */
using UnityEngine;

public class JMIntroAnimationController : MonoBehaviour {
	//随机出场
	public float[] startTime;
	Animation anim;
	
	//战士
	public Animator kingArthur;
	//战士hero
	public Animator guanyu;	
	//术士
	public Animator zeus;
	//术士hero
	public Animator diablo;
	//枪兵
	public Animator mino;
	//枪兵hero
	public Animator psyche;
	//弓箭手
	public Animator orc;
	//弓箭手hero
	public Animator elf;

	/// <summary>
	/// The float Random.Range includes its maximum of 3.99, and casting truncates it, so rnd is 0
	/// to 3 and startTime needs at least four entries. This object needs an Animation with a clip
	/// named IntroAnimation_Main.
	/// </summary>
	void Awake () {
		anim = GetComponent<Animation>();
		//随机出场
		int rnd = (int)Random.Range(0.0f , 3.99f);
		// 0, 1, 2, 3
		anim["IntroAnimation_Main"].time = startTime[rnd];
	}
	
	/// <summary>
	/// Each method sets exactly one trigger. The start and ready names must match trigger
	/// parameters in that Animator's controller.
	/// </summary>
	public void StartKingArthur()
	{
		kingArthur.SetTrigger("start");
	}
	
	public void ReadyKingArthur()
	{
		kingArthur.SetTrigger("ready");
	}
	
	public void StartGuanyu()
	{
		guanyu.SetTrigger("start");
	}
	
	public void ReadyGuanyu()
	{
		guanyu.SetTrigger("ready");
	}

	public void StartZeus()
	{
		zeus.SetTrigger("start");
	}
	
	public void ReadyZeus()	
	{
		zeus.SetTrigger("ready");
	}
	
	public void StartDiablo()
	{
		diablo.SetTrigger("start");
	}	
	
	public void ReadyDiablo()
	{
		diablo.SetTrigger("ready");
	}


	public void StartMino()	
	{
		mino.SetTrigger("start");
	}
	public void ReadyMino()	
	{
		mino.SetTrigger("ready");
	}	
	public void StartPsyche()
	{
		psyche.SetTrigger("start");
	}	
	public void ReadyPsyche()
	{
		psyche.SetTrigger("ready");
	}	
	public void StartOrc()
	{
		orc.SetTrigger("start");
	}	
	public void ReadyOrc()
	{
		orc.SetTrigger("ready");
	}
	public void StartElf()
	{
		elf.SetTrigger("start");
	}	
	public void ReadyElf()
	{
		elf.SetTrigger("ready");
	}

}
