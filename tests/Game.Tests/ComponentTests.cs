using UnityEngine;
using UnityEngine.UI;
using X.UBlur;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in and the tables are process-wide state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Components outside SoulzMain's reach, run by the engine stand-in's frame loop.
	public class ComponentTests
	{
		[Fact]
		public void AutoDisableTurnsItsObjectOffAfterItsLifeTime()
		{
			EngineLoop.Reset();
			var go = new GameObject("fx");
			var c = go.AddComponent<AutoDisable>();
			c.lifeTime = 1.0f;

			EngineLoop.Run(4, 0.2f);
			Assert.True(go.activeSelf);
			EngineLoop.Run(2, 0.2f);
			Assert.False(go.activeSelf);

			// Re-enabling restarts the countdown.
			go.SetActive(true);
			EngineLoop.Run(3, 0.2f);
			Assert.True(go.activeSelf);

			// With a target set, the target is what goes off; the timer's own object stays.
			var other = new GameObject("target");
			var timer = new GameObject("timer").AddComponent<AutoDisable>();
			timer.target = other;
			timer.lifeTime = 0.5f;
			EngineLoop.Run(3, 0.25f);
			Assert.False(other.activeSelf);
			Assert.True(timer.gameObject.activeSelf);
		}

		[Fact]
		public void TimedComponentsDestroyOrClearOnTime()
		{
			EngineLoop.Reset();
			var fixedLife = new GameObject("sound");
			fixedLife.AddComponent<AutoDestory>().fLife = 1f;
			var countdown = new GameObject("hottime");
			countdown.AddComponent<AutoDestoryVariable>().fLife = 1f;
			var delay = new GameObject("input").AddComponent<InputDelayManager>();
			delay.SetDelay(1f);

			EngineLoop.Run(3, 0.25f);
			Assert.True(fixedLife != null);
			Assert.True(countdown != null);
			Assert.True(delay.HasDelay());

			EngineLoop.Run(3, 0.25f);
			Assert.True(fixedLife == null);
			Assert.True(countdown == null);
			Assert.False(delay.HasDelay());
		}

		[Fact]
		public void FadesRampTheirShaderValuesAndStopAtTheEnd()
		{
			EngineLoop.Reset();
			var fx = new GameObject("glow");
			Mat(fx).SetColor("_TintColor", new Color(1f, 0f, 0f, 0f));
			fx.AddComponent<FadeInOutTint>();	// 0.5 s in, 0.5 s held, 0.5 s out
			EngineLoop.Run(2, 0.125f);
			Assert.Equal(0.5f, Tint(fx).a, 3);
			Assert.Equal(1f, Tint(fx).r, 3);
			EngineLoop.Run(4, 0.125f);
			Assert.Equal(1f, Tint(fx).a, 3);
			EngineLoop.Run(4, 0.125f);
			Assert.Equal(0.5f, Tint(fx).a, 3);

			// The core strength goes from start to target over the duration, stops there, and starts over on enable.
			var core = new GameObject("core");
			core.SetActive(false);
			Mat(core);
			var c = core.AddComponent<CoreColorStrengthControl>();
			c.m_startColorStrength = 0f;
			c.m_targetColorStrength = 2f;
			c.m_duration = 0.5f;
			core.SetActive(true);
			EngineLoop.Run(2, 0.125f);
			Assert.Equal(1f, Strength(core), 3);
			EngineLoop.Run(6, 0.125f);
			Assert.Equal(2f, Strength(core), 3);
			core.SetActive(false);
			core.SetActive(true);
			Assert.Equal(0f, Strength(core), 3);
			EngineLoop.Run(1, 0.125f);
			Assert.Equal(0.5f, Strength(core), 3);
		}

		[Fact]
		public void ChildTintChangesHoldsAndReturnsTheColour()
		{
			EngineLoop.Reset();
			var pawn = new GameObject("pawn");
			var body = new GameObject("body");
			body.transform.SetParent(pawn.transform, false);
			Mat(body).SetColor("_Color", Color.white);
			var tint = pawn.AddComponent<ChildTintColorControl>();
			tint.Init();
			tint.SetTargetColor("#FF0000");

			// 0.3 s to red, held, 0.5 s back: a total of 2 s holds red for 1.2 s.
			tint.ChangeReturnColor(2f);
			EngineLoop.Run(8, 0.125f);
			Assert.Equal(Color.red, BodyColor(body));
			EngineLoop.Run(12, 0.125f);
			Assert.Equal(Color.white, BodyColor(body));

			// Hidden in the middle of a tint, the original colour comes back.
			tint.ChangeColor(1f);
			EngineLoop.Run(4, 0.125f);
			Assert.NotEqual(Color.white, BodyColor(body));
			pawn.SetActive(false);
			Assert.Equal(Color.white, BodyColor(body));
		}

		[Fact]
		public void SoulzTweenScalesToExactlyItsEndAndARestartReplacesIt()
		{
			EngineLoop.Reset();
			var button = new GameObject("button").AddComponent<TweenHost>();
			var target = new GameObject("scale");
			var tween = new SoulzTween();

			tween.PlayTween(button, target, Vector3.one, new Vector3(0.4f, 0.4f, 1f), 0.5f, iTween.EaseType.linear);
			EngineLoop.Run(2, 0.125f);
			Assert.Equal(0.7f, target.transform.localScale.x, 4);
			EngineLoop.Run(3, 0.125f);
			Assert.Equal(0.4f, target.transform.localScale.x);
			Assert.Equal(0.4f, target.transform.localScale.y);

			// Pressed again on the way back: the running tween gives way to the new one.
			tween.PlayTween(button, target, target.transform.localScale, Vector3.one, 1f, iTween.EaseType.linear);
			EngineLoop.Run(2, 0.125f);
			tween.PlayTween(button, target, target.transform.localScale, new Vector3(0.2f, 0.2f, 1f), 0.25f, iTween.EaseType.linear);
			EngineLoop.Run(6, 0.125f);
			Assert.Equal(0.2f, target.transform.localScale.x);
		}

		[Fact]
		public void HpBarFollowsItsPawnWithTheOffset()
		{
			EngineLoop.Reset();
			var pawn = new GameObject("pawn");
			var bar = new GameObject("hp").AddComponent<HPbar>();
			bar.Init(pawn, new Vector3(0f, 2f, 0f));
			Assert.Equal(new Vector3(0f, 2f, 0f), bar.transform.position);

			pawn.transform.position = new Vector3(3f, 0f, 1f);
			EngineLoop.Step(0.1f);
			Assert.Equal(new Vector3(3f, 2f, 1f), bar.transform.position);

			// The pawn gone, the bar stays where it was.
			Object.Destroy(pawn);
			EngineLoop.Run(2, 0.1f);
			Assert.Equal(new Vector3(3f, 2f, 1f), bar.transform.position);
		}

		[Fact]
		public void BlurTweenRunsFromToAfterItsDelayAndRestartsOnEnable()
		{
			EngineLoop.Reset();
			var go = new GameObject("popup_bg");
			go.SetActive(false);
			var blur = go.AddComponent<UBlur>();
			var tw = go.AddComponent<UBlurTween>();
			tw.from.iterations = 0; tw.to.iterations = 4;
			tw.from.blurSpread = 0f; tw.to.blurSpread = 2f;
			tw.duration = 1f;
			tw.delay = 0.5f;
			go.SetActive(true);

			EngineLoop.Run(4, 0.25f);	// 0.5 s waited, then 0.5 s of the tween
			Assert.Equal(2, blur.blurIterations);
			Assert.Equal(1f, blur.blurSpread, 3);
			EngineLoop.Run(3, 0.25f);
			Assert.Equal(4, blur.blurIterations);
			Assert.Equal(2f, blur.blurSpread, 3);

			// Shown again: from the start, after the delay.
			go.SetActive(false);
			go.SetActive(true);
			EngineLoop.Run(3, 0.25f);
			Assert.Equal(1, blur.blurIterations);
			Assert.Equal(0.5f, blur.blurSpread, 3);
		}

		[Fact]
		public void TweenActivatorPlaysItsTweensOnEnableAndTellsTheLongest()
		{
			EngineLoop.Reset();
			var root = new GameObject("damage");
			root.SetActive(false);
			root.AddComponent<CanvasGroup>();
			var fade = root.AddComponent<TweenCGAlpha>();
			fade.delay = 0.25f; fade.duration = 0.5f;
			var icon = new GameObject("icon");
			icon.transform.SetParent(root.transform, false);
			var iconGroup = icon.AddComponent<CanvasGroup>();
			var iconFade = icon.AddComponent<TweenCGAlpha>();
			iconFade.duration = 1f;
			var act = root.AddComponent<UITweenActivator>();
			act.playOnEnable = true;

			root.SetActive(true);
			Assert.Equal(1f, act.GetDuration(), 3);
			Assert.Equal(0f, iconGroup.alpha, 3);
			EngineLoop.Run(1, 0.25f);
			Assert.InRange(iconGroup.alpha, 0.1f, 0.9f);
			EngineLoop.Run(4, 0.25f);
			Assert.Equal(1f, iconGroup.alpha, 3);
			Assert.Equal(1f, root.GetComponent<CanvasGroup>().alpha, 3);
		}

		[Fact]
		public void EffectInstanceSpawnsEffectsThatRetireWhenTheirParticlesEnd()
		{
			// The shipped art: a one-shot particle effect (0.5 s of emission, 0.5 s of particle life) and an effect with
			// its own AutoDestory.
			using (var world = World.Start())
			{
				var effects = SingletonDestroy<EffectInstance>.Instance;

				GameObject hit = effects.FireWorld("fx114_basic_basebuff", new Vector3(1f, 2f, 3f));
				Assert.Equal(new Vector3(1f, 2f, 3f), hit.transform.position);
				Assert.Same(effects.transform, hit.transform.parent);
				hit.GetComponent<ParticleSystem>().Play();	// 0.5 s of emission, 0.5 s of particle life
				EngineLoop.Run(3, 0.25f);
				Assert.True(hit != null);
				EngineLoop.Run(3, 0.25f);
				Assert.True(hit == null);

				// A local effect sits at its offset under the parent; one with its own AutoDestory gets no second timer.
				var pawn = new GameObject("pawn");
				pawn.transform.position = new Vector3(5f, 0f, 0f);
				GameObject local = effects.FireLocal("FX941_soulGoldGain_Battle", pawn.transform, new Vector3(0f, 1f, 0f));
				Assert.Same(pawn.transform, local.transform.parent);
				Assert.Equal(new Vector3(5f, 1f, 0f), local.transform.position);
				Assert.Null(local.GetComponent<EffectAutoDestroy>());

				// Clear takes away the effects still alive.
				effects.Clear();
				EngineLoop.Step(0.1f);
				Assert.True(local == null);
			}
		}

		[Fact]
		public void CamFovFitsTheMapWidthAndEasesToANewFit()
		{
			EngineLoop.Reset();
			Screen.width = 1280; Screen.height = 720;
			var cam = new GameObject("WorldCamera").AddComponent<Camera>();
			var fov = cam.gameObject.AddComponent<CamFovController>();
			fov.Init(new GameObject("left"), new GameObject("right"));

			// Markers at x = -4 and 4, the camera 10 away: the 8 wide map fills the 16:9 screen.
			fov.ResetFov(new Vector3(0f, 0f, -10f), 4f);
			float near = 2f * Mathf.Atan(8f * 0.5f / (10f * 16f / 9f)) * Mathf.Rad2Deg;
			Assert.Equal(near, cam.fieldOfView, 3);
			Assert.False(fov.enabled);

			// From twice as far the fit narrows; the field of view eases there and the controller then rests.
			fov.SetFov(new Vector3(3f, 0f, -20f), -4f);
			float far = 2f * Mathf.Atan(8f * 0.5f / (20f * 16f / 9f)) * Mathf.Rad2Deg;
			EngineLoop.Step(0.25f);
			Assert.InRange(cam.fieldOfView, far + 0.1f, near - 0.1f);
			EngineLoop.Run(40, 0.25f);
			Assert.Equal(far, cam.fieldOfView, 3);
			Assert.False(fov.enabled);
		}

		[Fact]
		public void PoolMakesCopiesHandsThemOutAndTakesThemBack()
		{
			using (var world = World.Start())
			{
				const string path = "zz_fcomp_troop";
				var pool = SoulzPoolManager.Instance;
				pool.SetObject(path, new GameObject("troop"), 3, true);
				world.Frames(2);
				var entries = pool.m_pool[path].pool;
				Assert.Equal(3, entries.Count);
				Assert.All(entries, po => { Assert.False(po.gameObject.activeSelf); Assert.Same(pool.transform, po.transform.parent); });

				var board = new GameObject("board").transform;
				GameObject a = SoulzPoolManager.TakeOut(path, board);
				GameObject b = SoulzPoolManager.TakeOut(path, board);
				Assert.True(a.activeSelf);
				Assert.Same(board, a.transform.parent);
				Assert.Single(entries);
				// The last one (autoAdd) stays as the template: a copy is handed out.
				GameObject c = SoulzPoolManager.TakeOut(path, board);
				Assert.Single(entries);
				Assert.NotSame(entries[0].gameObject, c);
				Assert.Equal(path, c.GetComponent<PoolObject>().objectPath);

				// Back in the pool, once, hidden under the pool.
				SoulzPoolManager.Recycle(a);
				SoulzPoolManager.Recycle(a);
				Assert.Equal(2, entries.Count);
				Assert.False(a.activeSelf);
				Assert.Same(pool.transform, a.transform.parent);

				// Heroes (not autoAdd): the only one is handed out, then there is none.
				const string heroPath = "zz_fcomp_hero";
				var hero = new GameObject("hero");
				pool.SetObject(heroPath, hero, 1, false);
				Assert.Same(hero, SoulzPoolManager.TakeOut(heroPath, null));
				Assert.Null(SoulzPoolManager.TakeOut(heroPath, null));
				Assert.True(SoulzPoolManager.IsPooling(path));
				Assert.False(SoulzPoolManager.IsPooling(heroPath));

				// Something the pool does not know is destroyed.
				var stray = new GameObject("stray");
				SoulzPoolManager.Recycle(stray);
				world.Frames(1);
				Assert.True(stray == null);
			}
		}

		[Fact]
		public void FpsCounterShowsTheFramesOfEachSecond()
		{
			EngineLoop.Reset();
			var go = new GameObject("fps");
			var text = go.AddComponent<Text>();
			go.AddComponent<FPS>();
			EngineLoop.Run(18, 0.125f);	// the second full period holds 8 frames
			Assert.StartsWith("8 FPS", text.text);
		}

		[Fact]
		public void HitTilePlaysItsSheetOncePerHit()
		{
			EngineLoop.Reset();
			var target = new GameObject("target");
			var face = new GameObject("face");
			Mat(face);
			target.SetActive(false);
			var tile = target.AddComponent<JMChangeTargetTextureTile>();
			tile.obj = face;
			tile.columns = 2; tile.rows = 2; tile.framesPerSecond = 10f;
			target.SetActive(true);

			EngineLoop.Run(2, 0.1f);
			Assert.Equal(0, tile.index);
			target.SendMessage("OnParticleCollision");
			EngineLoop.Run(3, 0.1f);
			Assert.Equal(3, tile.index);
			EngineLoop.Run(3, 0.1f);
			Assert.Equal(0, tile.index);
		}

		// A renderer with a material of its own on the object; returns the material the renderer starts from.
		static Material Mat(GameObject go)
		{
			var m = new Material(Shader.Find("fx"));
			go.AddComponent<MeshRenderer>().sharedMaterial = m;
			return m;
		}

		static Color Tint(GameObject go) => go.GetComponent<Renderer>().material.GetColor("_TintColor");
		static float Strength(GameObject go) => go.GetComponent<Renderer>().material.GetFloat("_CoreStrength");
		static Color BodyColor(GameObject go) => go.GetComponent<Renderer>().material.GetColor("_Color");

		sealed class TweenHost : MonoBehaviour { }
	}
}
