/*
 * Builds the horizontally scrolling stage selection screen. Once the database is ready, it loads
 * each UI pack that the type 0 and type 1 stages need and creates one panel per stage. Stages that
 * are not yet revealed are parked, inactive, under a separate Backyard node. Scrolling and unlock
 * animations run as workers queued on WorkerManager, and Update advances them every frame. The
 * scroll position is set through an invisible scroll bar whose value is a fraction of TotalWidth.
 * The workers wait on IsReady, which MoveToAndOpenScene sets after it has queued either an unlock
 * animation or a jump to the last selected stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneStageSelect : AbstractSceneBase
{
	[SerializeField]
	private GameObject _itemSourcePrefab;
	[SerializeField]
	private float PanelWidth;
	[SerializeField]
	private float PanelBetweenWidth;

	private WorkerManager WorkerMng { get; set; }
	private UIDraggablePanel ScrollList { get; set; }
	private UIScrollBar ScrollBar { get; set; }
	private List<StageSelectPanel> PanelList { get; set; }
	private List<GameObject> BackyardList { get; set; }
	private bool IsReady { get; set; }
	private bool _isAutoMoving;
	private float _targetValue;

	private float GridWidth { get; set; }
	private float TotalWidth { get; set; }

	private Dictionary<int, Dictionary<string, UnityEngine.Object>> UIPackMap { get; set; }
	private List<StageInfo> StageInfoList { get; set; }

	private void Awake()
	{
		WorkerMng = new WorkerManager();
		UIPackMap = new Dictionary<int, Dictionary<string, UnityEngine.Object>>();
		StageInfoList = new List<StageInfo>();

		ScrollList = Helper.FindChildComponent<UIDraggablePanel>(gameObject, "ScrollListPanel", true);
		ScrollBar = Helper.FindChildComponent<UIScrollBar>(gameObject, "InvisibleScrollBar", true);
		PanelList = new List<StageSelectPanel>();
		BackyardList = new List<GameObject>();
		IsReady = false;
		// Horizontal pitch of one panel slot. For example, a 300 wide panel with a 20 gap gives
		// 320. Both widths are serialized, so they must be set in the inspector.
		GridWidth = PanelWidth + PanelBetweenWidth;
	}

	/// <summary>
	/// Number of revealed panels placed under UIGrid. MoveToAndOpenScene compares it with the saved
	/// last-selected stage.
	/// </summary>
	private int treeChildrenSum;

	private IEnumerator Start()
	{
		treeChildrenSum = 0;

		AudioManager.BgmOut(BgmDataIndex.TITLE, 0);

		// Stage data and save data come from the database, so nothing below may run before it is
		// loaded.
		while (!DataManager.IsReadyDatabase)
		{
			yield return 0;
		}

		StageSelectPanel.IsSelected = false;

		AudioManager.BgmOut(BgmDataIndex.TITLE, 0);

		WorkerMng.AddWorker(WorkerFriendProgressWait());

		List<int> uiPackIdList = new List<int>();
		foreach (KeyValuePair<int, StageInfo> kv in DataManager.StageInfoMap)
		{
			StageInfo info = kv.Value;
			// Only stage types 0 and 1 get a panel here; type 2 stages are skipped.
			if (info.Type != 0 && info.Type != 1)
			{
				continue;
			}
			StageInfoList.Add(info);
			if (!uiPackIdList.Contains(info.UIID))
			{
				uiPackIdList.Add(info.UIID);
			}
		}
		// Packs load one at a time. The loop yields until the callback for the current pack has
		// stored its asset map, so UIPackMap holds every needed pack before any panel is built.
		foreach (int id in uiPackIdList) {
			UIPackInfo info = DataManager.GetUIPackInfo(id);

			bool wait = true;
			AppendUILoader.Load(info.Name, info.Version, delegate(Dictionary<string, UnityEngine.Object> map) {
				UIPackMap.Add(info.Id, map);
				wait = false;
			}, null);

			while(wait) {
				yield return 0;
			}
		}

		GameObject treeRoot = Helper.FindChild(gameObject, "UIGrid", true);
		GameObject backyard = Helper.FindChild(gameObject, "Backyard", true);

		int count = 0;
		foreach (StageInfo info in StageInfoList)
		{
			GameObject grid = new GameObject("item_" + info.Id);
			GameObject item = Helper.InstantiateWithParent(_itemSourcePrefab, grid, true);
			StageSelectPanel panel = item.GetComponent<StageSelectPanel>();
			// count advances for every stage, hidden ones included, so slot positions follow the
			// order of StageInfoList.
			Helper.SetPos(grid, count * GridWidth, 0);
			Dictionary<string, UnityEngine.Object> uiDict;
			UIPackMap.TryGetValue(info.UIID, out uiDict);
			panel.Initialize(uiDict, info.Clone());
			PanelList.Add(panel);

			if (!DataManager.SaveData.IsRevealed(info.Id))
			{
				item.SetActive(false);
				BackyardList.Add(item);
				Helper.SetParent(grid, backyard, true);
			}
			else
			{
				Helper.SetParent(grid, treeRoot, true);
				treeChildrenSum += 1;
			}

			count++;
		}

		// Width spanned by the revealed panels only, without the gap after the last one. Three
		// revealed panels, 300 wide with a 20 gap, give 3 * 320 - 20 = 940.
		TotalWidth = (PanelList.Count - BackyardList.Count) * GridWidth - PanelBetweenWidth;

		yield return 0;

		StartCoroutine(MoveToAndOpenScene());

		yield return 0;
	}

	public override void OpenScene()
	{
		StageSelectPanel.IsSelected = false;
		StartCoroutine(MoveToAndOpenScene());
	}

	public override void CloseScene()
	{
	}

	private void Update()
	{
		WorkerMng.Update();
	}

	private IEnumerator MoveToAndOpenScene()
	{
		bool UnlockFx = CheckAndStartUnlock();

		// The jump to the last selected stage is skipped while an unlock animation runs, because
		// that animation scrolls to its own stage. LastSelectStage is 1-based, hence the - 1.
		if (!UnlockFx && treeChildrenSum >= DataManager.SaveData.LastSelectStage)
		{
			MoveToTargetPaneImmidiate(DataManager.SaveData.LastSelectStage - 1);
		}

		// Releases the queued workers, which all wait on IsReady. The transition cover is hidden
		// one frame later.
		IsReady = true;

		yield return 0;

		TransactionManager.Hide();
	}

	private bool CheckAndStartUnlock()
	{
		// Only the first unlockable stage that is not type 2 is animated per call. Returning true
		// tells the caller to leave the scroll position to that animation.
		foreach (StageInfo info in DataManager.StageInfoMap.Values)
		{
			if (info.Type == 2)
			{
				continue;
			}

			if (DataManager.SaveData.IsUnlockable(info.Id))
			{
				WorkerMng.AddWorker(WorkerUnlockAnimation(info));

				return true;
			}
		}

		return false;
	}

	private IEnumerator WorkerFriendProgressWait()
	{
		// Waits until friend progress has arrived and the panels are built, because the icons are
		// parented to those panels.
		while (AppTalbetoManager.FriendsProgress.Count == 0)
		{
			yield return 0;
		}

		while (!IsReady)
		{
			yield return 0;
		}

		Dictionary<int, FriendProgressIconList> dict = FriendProgressIcon.CreateListForStage(AppTalbetoManager.FriendsProgress);
		for (int i = 1; i <= PanelList.Count; i++)
		{
			FriendProgressIconList list;
			if (dict.TryGetValue(i, out list))
			{
				// Icons are spaced 58 apart and centered on the panel. With three icons the offset
				// starts at -58, so they sit at -58, 0 and 58, at height 200.
				float offset = -29.0f * (list.List.Count - 1);
				foreach (FriendProgressIcon icon in list.List)
				{
					Helper.SetParent(icon.gameObject, PanelList[i - 1].gameObject, true);
					Helper.SetPos(icon.gameObject, offset, 200.0f);
					offset += 58.0f;
				}
			}
		}
		yield break;
	}

	private IEnumerator WorkerUnlockAnimation(StageInfo info)
	{
		// Stage Ids are used here as 1-based positions in PanelList.
		MoveToTargetPaneImmidiate(info.Id - 1);
		while (_isAutoMoving)
		{
			yield return 0;
		}

		int target = info.Id - 1;
		// Panels more than two slots from the target are hidden while the unlock plays; every
		// panel in PanelList is reactivated afterwards.
		for (int i = 0; i < PanelList.Count; i++)
		{
			if (i < target - 2 || target + 2 < i)
			{
				PanelList[i].gameObject.SetActive(false);
			}
		}

		if (info.UnlockMedals > 0)
		{
			//ロックダイアログ表示
			GameObject lockObj = Helper.InstantiateWithParent("Prefabs/TourSelect/StageLockDialog", gameObject, true);
			LockDialog lockDialog = lockObj.GetComponent<LockDialog>();

			lockDialog.Initialize(true, info.UnlockMedals);

			while (!lockDialog.IsFinished)
			{
				yield return 0;
			}

			GameObject.DestroyImmediate(lockObj);
		}

		GameObject fxObj = Helper.InstantiateWithParent("StageOpenFx/StageOpenFx", gameObject, true);
		StageOpenFx fx = fxObj.GetComponent<StageOpenFx>();

		fx.Initialize(UIPackMap[info.UIID], info);
		// The target panel is hidden while the open effect plays in its place, then shown again.
		PanelList[info.Id - 1].gameObject.SetActive(false);

		while (!fx.IsFinished)
		{
			yield return 0;
		}

		GameObject.DestroyImmediate(fxObj);
		
		PanelList[info.Id - 1].gameObject.SetActive(true);
		for (int i = 0; i < PanelList.Count; i++)
		{
			PanelList[i].gameObject.SetActive(true);
		}

		// The unlock is saved only after the effect finishes. The panel for that stage is then
		// refreshed to show its unlocked state.
		DataManager.SaveData.UnlockStage(info.Id);

		foreach (StageSelectPanel panel in PanelList)
		{
			if (panel.StageNumber == info.Id)
			{
				panel.UpdatePanelState();
			}
		}

		yield return 0;
	}

	private void OnGUI()
	{
	}

	private void MoveToTargetPane(int index)
	{
		// Normalized scroll value that centers panel index. For index 0 with a 300 panel and a 20
		// gap, pos = 320 - 20 - 150 = 150; with TotalWidth 940 the target is about 0.16.
		float pos = (index + 1) * GridWidth - PanelBetweenWidth - PanelWidth / 2.0f;
		_targetValue = pos / TotalWidth;
		_isAutoMoving = true;

		// A small step makes the scroll glide toward the target over many frames.
		WorkerMng.AddWorker(WorkerMoveToTarget(0.025f));
	}

	private void MoveToTargetPaneImmidiate(int index)
	{
		float pos = (index + 1) * GridWidth - PanelBetweenWidth - PanelWidth / 2.0f;
		_targetValue = pos / TotalWidth;
		_isAutoMoving = true;

		// A step of 1.0 covers any distance within the 0..1 scroll range, so for such targets the
		// move completes on its first frame.
		WorkerMng.AddWorker(WorkerMoveToTarget(1.0f));
	}

	private IEnumerator WorkerMoveToTarget(float step)
	{
		while (!IsReady)
		{
			yield return 0;
		}

		const float EPS = 0.0000025f;
		float stepSquared = step * step;
		// Deceleration zone of 1.5 panel slots, converted to the same normalized units as the
		// scroll value.
		float DecelBorder = GridWidth * 1.5f / TotalWidth;
		float decelBorderSquared = DecelBorder * DecelBorder;

		while (_isAutoMoving)
		{
			float diff = _targetValue - ScrollBar.value;
			float diffSquared = diff * diff;

			// Squared values compare magnitudes without Abs. The move ends by snapping to the
			// target once the remaining distance is below one step or nearly zero.
			if (stepSquared > diffSquared || diffSquared < EPS)
			{
				ScrollBar.value = _targetValue;
				_isAutoMoving = false;
				break;
			}

			float direction = diff >= 0.0f ? 1.0f : -1.0f;
			// Inside the zone the step shrinks by 23 percent per frame and stops shrinking once it
			// falls below 0.001.
			if (diffSquared < decelBorderSquared && step >= 0.001f)
			{
				step *= 0.77f;
				stepSquared = step * step;
			}

			ScrollBar.value += step * direction;

			yield return 0;
		}

		yield return 0;
	}


}
