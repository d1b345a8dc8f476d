using System;
using StandIn;
using UnityEngine;

// The MainGame scene (the ride) and the Resources prefabs that the ride opens.
public static partial class Layout
{
	public static void MainGamePrefabs()
	{
		Player.RegisterPrefab("Prefabs/SimpleSpritePrefab", SpritePrefab);
		Player.RegisterPrefab("Prefabs/UserIcon", go => {
			SpritePrefab(go);
			go.AddComponent<SimpleUserIcon>();
		});
	}

	public static void MainGameScene(GameObject root)
	{
		root.AddComponent<GrandPrix>();
		Add(root, "NGUICamera", typeof(UICamera));

		GameObject cam = Add(root, "Main Camera", typeof(Camera));
		cam.GetComponent<Camera>().orthographicSize = 800f;
		HelpScreen help = cam.AddComponent<HelpScreen>();
		help.HelpMaterial = new Material();
		help.prefabHelpImage = MainGameSprite("MainGame/HelpImage");
		Themed(cam.AddComponent<ChariTheme>());
		cam.AddComponent<LoadDecoPersonal>().decoMaterial = new Material();

		GameObject pause = Add(cam, "PauseMenu");
		Add(pause, "PauseResumeButton", typeof(BoxCollider), typeof(UIButton));
		Add(pause, "PauseRetryButton", typeof(BoxCollider), typeof(UIButton));
		Add(pause, "PauseBackButton", typeof(BoxCollider), typeof(UIButton));
		GameObject result = Add(cam, "ResultDialog");
		Add(result, "ResultTitleLabel", typeof(UILabel));
		Add(result, "ResultScoreLabel", typeof(UILabel));
		for (int i = 1; i <= 3; i++) {
			Add(result, "ResultCoin" + i, typeof(UISprite));
		}
		Add(result, "ResultRetryButton", typeof(BoxCollider), typeof(UIButton));
		Add(result, "ResultBackButton", typeof(BoxCollider), typeof(UIButton));
		Add(result, "ResultRankingButton", typeof(BoxCollider), typeof(UIButton));
		GameObject info = Add(cam, "InfoDialog");
		Add(info, "InfoMessageLabel", typeof(UILabel));
		Add(info, "InfoOkButton", typeof(BoxCollider), typeof(UIButton));
		cam.AddComponent<ResultMenu>();

		GameObject bg = Add(root, "BgCamera", typeof(Camera));
		BgAnimation anim = bg.AddComponent<BgAnimation>();
		anim.prefabSora = MainGameSprite("MainGame/BgSora");
		anim.prefabEnkei = MainGameSprite("MainGame/BgEnkei");
		anim.prefabKinkei = MainGameSprite("MainGame/BgKinkei");
		anim.prefabChoKinkei = MainGameSprite("MainGame/BgChoKinkei");

		MainGame game = root.GetComponent<MainGame>();
		game.thisCamera = cam.GetComponent<Camera>();
		game.bgAnimeObj = bg;
		game.chariMaterial = new Material();
		game.prefabChari = MainGameSprite("MainGame/Chari");
		game.prefabWall = MainGamePrefabs("MainGame/Wall", 14, typeof(WallScript));
		game.prefabWallTop = MainGamePrefabs("MainGame/WallTop", 14, typeof(WallScript));
		game.prefabPartsSet = MainGamePrefabs("MainGame/PartsSet", 8, typeof(PartsSet));
		game.prefabPartsSet[2] = MainGameSprite("MainGame/StartBase");
		game.prefabEffect = MainGamePrefabs("MainGame/Effect", 3);
		game.prefabEffect[1] = Player.RegisterPrefab("MainGame/EffectJump3", go => Add(go, "Particle_Jump3dan", typeof(ParticleSystem)));
		game.prefabText = Player.RegisterPrefab("MainGame/Text", go => go.AddComponent<TextMesh>());
		GameObject[] mechaParts = MainGamePrefabs("MainGame/MechaParts", 9, typeof(PartsSet));
		GameObject[] mechaEffects = MainGamePrefabs("MainGame/MechaEffect", 5);
		game.prefabMecha = Player.RegisterPrefab("MainGame/Mecha", go => {
			MechanicsDisp mecha = go.AddComponent<MechanicsDisp>();
			mecha.prefabPartsSets = mechaParts;
			mecha.prefabEffect = mechaEffects;
		});
	}

	static GameObject MainGameSprite(string path)
	{
		return Player.RegisterPrefab(path, SpritePrefab);
	}

	static GameObject[] MainGamePrefabs(string path, int count, params Type[] components)
	{
		GameObject[] prefabs = new GameObject[count];
		for (int i = 0; i < count; i++) {
			prefabs[i] = Player.RegisterPrefab(path + i, go => {
				go.AddComponent<Renderer>();
				foreach (Type type in components) {
					go.AddComponent(type);
				}
			});
		}
		return prefabs;
	}
}
