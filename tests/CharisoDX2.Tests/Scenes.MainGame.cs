using System;
using StandIn;
using UnityEngine;

namespace CharisoDX2.Tests
{
	// The MainGame scene (the ride) and the Resources prefabs that the ride opens (the Grand Prix's friend ranking too).
	public static partial class Scenes
	{
		public static void RegisterMainGame()
		{
			Player.RegisterScene(SceneName.MainGame.ToString(), typeof(MainGame), MainGameScene);
			Player.RegisterPrefab("Prefabs/SimpleSpritePrefab", Layout.SpritePrefab);
			Player.RegisterPrefab("Prefabs/UserIcon", go => {
				Layout.SpritePrefab(go);
				go.AddComponent<SimpleUserIcon>();
			});
			FriendRankingPrefabs();
		}

		static void MainGameScene(GameObject root)
		{
			root.AddComponent<GrandPrix>();
			Layout.Add(root, "NGUICamera", typeof(UICamera));

			GameObject cam = Layout.Add(root, "Main Camera", typeof(Camera));
			cam.GetComponent<Camera>().orthographicSize = 800f;
			HelpScreen help = cam.AddComponent<HelpScreen>();
			help.HelpMaterial = new Material();
			help.prefabHelpImage = MainGameSprite("MainGame/HelpImage");
			Layout.Themed(cam.AddComponent<ChariTheme>());
			cam.AddComponent<LoadDecoPersonal>().decoMaterial = new Material();

			GameObject pause = Layout.Add(cam, "PauseMenu");
			Layout.Add(pause, "PauseResumeButton", typeof(BoxCollider), typeof(UIButton));
			Layout.Add(pause, "PauseRetryButton", typeof(BoxCollider), typeof(UIButton));
			Layout.Add(pause, "PauseBackButton", typeof(BoxCollider), typeof(UIButton));
			GameObject result = Layout.Add(cam, "ResultDialog");
			Layout.Add(result, "ResultTitleLabel", typeof(UILabel));
			Layout.Add(result, "ResultScoreLabel", typeof(UILabel));
			for (int i = 1; i <= 3; i++) {
				Layout.Add(result, "ResultCoin" + i, typeof(UISprite));
			}
			Layout.Add(result, "ResultRetryButton", typeof(BoxCollider), typeof(UIButton));
			Layout.Add(result, "ResultBackButton", typeof(BoxCollider), typeof(UIButton));
			Layout.Add(result, "ResultRankingButton", typeof(BoxCollider), typeof(UIButton));
			GameObject info = Layout.Add(cam, "InfoDialog");
			Layout.Add(info, "InfoMessageLabel", typeof(UILabel));
			Layout.Add(info, "InfoOkButton", typeof(BoxCollider), typeof(UIButton));
			cam.AddComponent<ResultMenu>();

			GameObject bg = Layout.Add(root, "BgCamera", typeof(Camera));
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
			game.prefabEffect[1] = Player.RegisterPrefab("MainGame/EffectJump3", go => Layout.Add(go, "Particle_Jump3dan", typeof(ParticleSystem)));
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
			return Player.RegisterPrefab(path, Layout.SpritePrefab);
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
}
