// Bring Spidey to life: the product picker, the DVD sticker, two DVD and two pizza-box targets (off until
// a product is launched), Spidey and the Lizard with their clips, sounds and layer-14 tap colliders, the
// fight with its spidey-sense icon (off until the fight), and tap to focus on the AR camera.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void Bring_spidey_to_life()
	{
		static Collider Tap(string tag, GameObject parent, float x, float y) { return Box(tag, parent, x, y, 0, 1, 14, tag).GetComponent<BoxCollider>(); }
		GameObject cam = Cam("ARCamera").gameObject;
		cam.AddComponent<QCARBehaviour>();
		BSTLUI ui = Obj("BSTLUI").AddComponent<BSTLUI>();

		GameObject spideyAR = Obj("SpideyAR", null, 0, 0, 10), spideyParent = Obj("SpideyParent", spideyAR);
		Animation spidey = Anim(Mesh("Spidey", spideyParent).gameObject, 0.5f, "ASP Entrance", "ASP Idle", "ASP Trampoline", "ASP Corner",
			"ASP Pipe In", "ASP Pipe Out", "Lunge ASP win", "Lunge ASP Loose", "Scratch ASP win", "Scratch ASP loose", "ASP recovery", "Exit ASP Win", "ASP Floor KO");
		Animation blockade = Anim(Mesh("WoodBlockade", spideyParent).gameObject, 0.5f, "idle", "spiderman break", "lizard break");
		Audio(spideyAR);
		SpideyController sc = Add<SpideyController>(spideyAR, "ui", ui, "spideyAnimation", spidey, "woodBlockadeAnimation", blockade,
			"entranceAnimationName", "ASP Entrance", "idleAnimationName", "ASP Idle", "spideyTrampolineAnimationName", "ASP Trampoline",
			"spideyCornerAnimationName", "ASP Corner", "spideyPipeInAnimationName", "ASP Pipe In", "spideyPipeOutAnimationName", "ASP Pipe Out",
			"enterAudio", Sound("spidey-enter"), "pipeInAudio", Sound("pipe-in"), "pipeOutAudio", Sound("pipe-out"), "shadowAudio", Sound("shadow"),
			"trampolineAudio", Sound("trampoline"), "Smantap1", Tap("SmanTap1", spideyAR, -2, 3), "Smantap2", Tap("SmanTap2", spideyAR, 0, 3),
			"Smantap3", Tap("SmanTap3", spideyAR, 2, 3));

		GameObject lizardAR = Obj("LizardAR", null, 0, 0, 10), lizardParent = Obj("LizardParent", lizardAR);
		Animation lizard = Anim(Mesh("Lizard", lizardParent).gameObject, 0.5f, "Lizard Entrance", "Lizard Idle", "Throw Canisters", "Scratch Floor",
			"Lizard Exit Lizard Env", "Lizard Enter Spidey Env", "Lunge Lizard Loose", "Lunge Lizard Win", "Scratch Lizard loose", "Scratch Lizard win", "Exit Lizard loose");
		Audio(lizardAR);
		LizardController lc = Add<LizardController>(lizardAR, "lizardAnimation", lizard, "lizardParent", lizardParent.transform,
			"scratchAnimation", Anim(Mesh("Scratch", lizardAR).gameObject, 0.5f, "scratch"), "mask", Mesh("Mask", lizardAR),
			"entranceAnimationName", "Lizard Entrance", "idleAnimationName", "Lizard Idle", "throwCanistersAnimationName", "Throw Canisters",
			"scratchFloorAnimationName", "Scratch Floor", "enterAudio", Sound("lizard-enter"), "throwCanistersAudio", Sound("throw-canisters"),
			"scratchFloorAudio", Sound("scratch-floor"), "tap1", Tap("Tap1", lizardAR, -1.5f, -3), "tap2", Tap("Tap2", lizardAR, 1.5f, -3));

		GameObject senseParent = Obj("SpideySenseParent", cam, 0, -1, 5), sense = Tap("spidey_sense", senseParent, 0, 0).gameObject;
		Anim(sense, 0.5f, "idle", "sense");
		sense.active = false;
		GameObject fight = Obj("FightController");
		Audio(fight);
		BSTLFightController fc = Add<BSTLFightController>(fight, "spideyAnimation", spidey, "lizardAnimation", lizard, "woodBlockadeAnimation", blockade,
			"spideySenseAnimation", sense.animation, "spideySenseParent", senseParent.transform, "spideyParent", spideyParent.transform,
			"lizardParent", lizardParent.transform, "ui", ui, "spideyController", sc, "lizardController", lc,
			"lizardEnterAudio", Sound("lizard-enter-spidey-env"), "lungeSpideyWin", Sound("lunge-spidey-win"), "lungeSpideyLose", Sound("lunge-spidey-lose"),
			"scratchSpideyWin", Sound("scratch-spidey-win"), "scratchSpideyLose", Sound("scratch-spidey-lose"), "spideyWins", Sound("spidey-wins"),
			"lizardWins", Sound("lizard-wins"), "lizardExitLizardEnvAnimationName", "Lizard Exit Lizard Env",
			"lizardEnterSpideyEnvAnimationName", "Lizard Enter Spidey Env", "blockadeAnimationName", "lizard break");

		GameObject[] dvds = { Target("BluRay2"), Target("BluRayDVD") }, pizzas = { Target("PizzaBox"), Target("PizzaBoxLid") };
		for (int i = 0; i < 2; i++)
		{
			Add<DVDTrackableEventHandler>(dvds[i], "spideyAR", spideyAR, "spideyController", sc, "fightController", fc, "imageTargets", dvds).enabled =
				dvds[i].GetComponent<ImageTargetBehaviour>().enabled = false;
			Add<PizzaTrackableEventHandler>(pizzas[i], "lizardAR", lizardAR, "lizardController", lc, "fightController", fc, "imageTargets", pizzas).enabled =
				pizzas[i].GetComponent<ImageTargetBehaviour>().enabled = false;
		}
		Add<DVDUnlockTrackableEventHandler>(Target("DVDSticker"), "spideyController", sc, "dvdImageTargets", dvds);
		Set(ui, "topbar", Toolkit("topbar"), "pop_up", Toolkit("pop_up"), "spideyController", sc, "lizardController", lc, "fightController", fc,
			"dvdImageTargets", dvds, "pizzaImageTargets", pizzas);
		Add<TapToFocus>(cam, "spideyController", sc, "fightController", fc);
	}
}
