/*
 * Builds the special stage selection list. Start waits for the database and collects stage entries
 * of type 2; on the Amazon store it drops those whose shop item has a price. It then loads each
 * distinct UI pack those stages need, one at a time. Next it creates one StageSelectPanel per
 * stage in a horizontal row and scrolls to the last chosen special stage. OpenScene and a purchase
 * restore refresh the panels' state, and OpenScene also scrolls again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/*
/// <summary>
/// SpecialStage Scene
/// </summary>
*/
public class SceneSpecialStage : AbstractSceneBase {
	
	[SerializeField]
	private GameObject _itemSourcePrefab;
	[SerializeField]
	private float PanelBetweenWidth;
	[SerializeField]
	private Vector2 _scrollPosition = new Vector2(416f, 0f);
	
	private Rect ScreenRect { get; set; }
	
	private WorkerManager WorkerMng { get; set; }
	private UIDraggablePanel ScrollList { get; set; }
	private UIScrollBar ScrollBar { get; set; }
	
	private List<StageSelectPanel> PanelList { get; set; }
	
	private bool IsReady { get; set; }
	private Dictionary<int, Dictionary<string, UnityEngine.Object>> UIPackMap { get; set; }
	private List<StageInfo> StageInfoList { get; set; }
	
	private void Awake() {
		WorkerMng = new WorkerManager();
		UIPackMap = new Dictionary<int, Dictionary<string, UnityEngine.Object>>();
		StageInfoList = new List<StageInfo>();
		PanelList = new List<StageSelectPanel>();
		
		ScrollList = Helper.FindChildComponent<UIDraggablePanel>(this.gameObject, "ScrollListPanel");
		ScrollBar = Helper.FindChildComponent<UIScrollBar>(this.gameObject, "InvisibleScrollBar");
		
		IsReady = false;
	}

	private IEnumerator Start() {
		
		// Nothing below may touch DataManager maps until the database reports ready, so this
		// checks once per frame.
		while (!DataManager.IsReadyDatabase) {
			yield return 0;
		}
		
		StageSelectPanel.IsSelected = false;

		AudioManager.BgmOut(BgmDataIndex.TITLE);
		
		List<int> uiPackIdList = new List<int>();
		foreach(KeyValuePair<int, StageInfo> kvp in DataManager.StageInfoMap) {
			StageInfo stageInfo = kvp.Value;
			if(stageInfo.Type == 2) {
				if(AppManager.IsAmazonStore) {
					bool isShow = false;
					// Only the first shop item whose Param equals the stage id decides, because of
					// the break. A stage with no matching shop item is always listed.
					foreach(KeyValuePair<int, ShopItemInfo> kvpj in DataManager.ShopItemInfoMap) {
						ShopItemInfo sInfo = kvpj.Value;
						if(stageInfo.Id == sInfo.Param) {
							if(sInfo.Price > 0) {
								isShow = true;
							}
							break;
						}
					}
					if(isShow) {
						continue;
					}
				}
				StageInfoList.Add(stageInfo);
				// UI pack ids are de-duplicated so that each pack is loaded once. This also keeps
				// UIPackMap.Add from meeting a duplicate key.
				if(!uiPackIdList.Contains(stageInfo.UIID)) {
					uiPackIdList.Add(stageInfo.UIID);
				}
			}
		}
		
		foreach(int id in uiPackIdList){
			UIPackInfo info = DataManager.GetUIPackInfo(id);
			bool wait = true;
			// Loads are sequential: the loop does not move on until this callback has stored the
			// map and cleared wait.
			AppendUILoader.Load(info.Name, info.Version, delegate (Dictionary<string, UnityEngine.Object> map) {
				this.UIPackMap.Add(info.Id, map);
				wait = false;
			});
			while (wait) {
				yield return 0;
			}
		}
		
		GameObject treeRoot = Helper.FindChild(gameObject, "UIGrid");
		int count = 0;
		
		foreach (StageInfo info in StageInfoList) {
			GameObject itemGo = new GameObject("item_" + info.Id);
			GameObject go = Helper.InstantiateWithParent(_itemSourcePrefab, itemGo);
			StageSelectPanel panel = go.GetComponent<StageSelectPanel>();
			
			Helper.SetParent(itemGo, treeRoot);
			// Panels are laid out left to right. With a spacing of 200, the third panel (count 2)
			// sits at x = 400.
			Helper.SetPos(itemGo, count * PanelBetweenWidth, 0f);
			
			Dictionary<string, UnityEngine.Object> uiMap;
			// uiMap stays null if no loaded pack has this UIID.
			UIPackMap.TryGetValue(info.UIID, out uiMap);
			
			panel.Initialize(uiMap, info.Clone());
			
			this.PanelList.Add(panel);
			
			count++;
		}
		
		// Two frames pass after the panels are created before the scroll position is set.
		yield return 0;
		yield return 0;

		StartCoroutine(MoveToAndOpen());
		
		yield return 0;
	}
	
	/*
	/// <summary>
	/// シーンを開始する処理.
	/// </summary>
	*/
	public override void OpenScene() {
		StageSelectPanel.IsSelected = false;
		foreach (StageSelectPanel panel in GetComponentsInChildren(typeof(StageSelectPanel), true)) {
			panel.UpdatePanelState();
		}
		
		StartCoroutine(MoveToAndOpen());
	}

	/*
	/// <summary>
	/// シーンを終了するときの処理.
	/// </summary>
	*/
	public override void CloseScene() {
	}
	
	private void Update() {
		this.WorkerMng.Update();
	}
	
	private void OnGUI() {
	}
	
	private IEnumerator MoveToAndOpen() {
		
		float totalWidth = (this.PanelList.Count - 1) * PanelBetweenWidth + 288;
		
		// The saved value is offset by 101 to get a zero-based panel index.
		int targetIndex = DataManager.SaveData.LastSelectSpecialStage - 1 - 100;
		float targetPos = targetIndex * PanelBetweenWidth + 144;
		// For example, a saved value of 103 gives index 2. With a spacing of 200 that puts
		// targetPos at 544. With 5 panels the width is 1088, so the scroll bar is set to 0.5.
		float targetValue = targetPos / totalWidth;
		
		ScrollBar.value = targetValue;
		
		yield return 0;
		
		IsReady = true;
		
		TransactionManager.Hide();
	}
	
	/*
	/// <summary>
	/// 購入復元が成功した時に呼ばれる.
	/// </summary>
	*/
	private void OnRestorePurchase() {
		foreach (StageSelectPanel panel in GetComponentsInChildren(typeof(StageSelectPanel), true)) {
			panel.UpdatePanelState();
		}
	}
}
