/*
 * Drives the startup loading screen. A worker waits for the database, counts the UI packs, course
 * data and themes that are not yet cached, and fetches them one after another while publishing a
 * 0–100 progress value. Each frame, Update pumps the worker, moves the loading character from
 * StartPos toward a point proportional to that progress, and refreshes the percentage label. The
 * title scene is opened once, only after the worker has finished and the character has reached
 * GoalPos. A failed fetch shows a retry dialog that restarts the worker from the counting step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 初期セットアップのシーンコンポーネント
/// </summary>
public class SceneInitialSetup : AbstractSceneBase
{
	/// <summary>
	/// 初期起動中メッセージ
	/// </summary>
	private const string OptionMessageFirstBoot = "※初回のみ起動に時間がかかります。";
	
	/// <summary>
	/// 追加データダウンロード中メッセージ
	/// </summary>
	private const string OptionMessageAddonDownload = "追加データを取得中です。\n※時間が多少かかることがあります。";
	
	/// <summary>
	/// The local X positions of these two transforms bound the character's run, and the distance
	/// between them is the 100% span.
	/// </summary>
	[SerializeField]
    private Transform StartPos;
	[SerializeField]
	private Transform GoalPos;

	// ************************************************************************
	// private propaties
	// ************************************************************************
	private GameObject RootPanelObject { get; set; }
	private GameObject ChariAnim { get; set; }
	
	private UILabel LabelMessage { get; set; }
	private UILabel LabelProgress { get; set; }
	private UILabel LabelOption { get; set; }
	
	private float ProgressPercent { get; set; }
	private float ProgressGain { get; set; }
	
	/// <summary>
	/// GoalPos X minus StartPos X, set in Start.
	/// </summary>
	private float _targetDistance;
	
	/// <summary>
	/// Number of items to fetch; 0 means everything was already cached.
	/// </summary>
	private int _allWeight;
	/// <summary>
	/// Keeps UpdateChariPos and UpdateLabel idle until counting has finished.
	/// </summary>
	private bool _isCountFinish;
	private bool _isReady;
	private bool _isChariGoal;
	/// <summary>
	/// Ensures ChangeScene is requested only once.
	/// </summary>
	private bool _isSceneChanged;
	
	private WorkerManager _workerManager = new WorkerManager();


	
	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		this.RootPanelObject = Helper.FindChild (this.gameObject, "UIPanel", true);
		this.ChariAnim = Helper.FindChild (this.gameObject, "Loading_chari", true);
		this.LabelMessage = Helper.FindChildComponent<UILabel> (this.gameObject, "MessageLabel", true);
		this.LabelProgress = Helper.FindChildComponent<UILabel> (this.gameObject, "ProgressLabel", true);
		this.LabelOption = Helper.FindChildComponent<UILabel> (this.gameObject, "OptionMessageLabel", true);
	}
	
	/// <summary>
	/// Start
	/// </summary>
	/// <returns></returns>
    IEnumerator Start()
	{
		this._targetDistance = GoalPos.localPosition.x - StartPos.localPosition.x;
		this.LabelOption.text = string.Empty;
		
		this._workerManager.AddWorker (this.WorkerInitialSetup());
		
		// The root panel is kept inactive for the first frame and shown on the next.
		this.RootPanelObject.SetActive (false);
		yield return 0;
		
		this.RootPanelObject.SetActive (true);
	}
				
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		this._workerManager.Update();
		this.UpdateChariPos();
		this.UpdateLabel();

		// Both the downloads and the character run must be finished before the scene changes.
		if (this._isReady && this._isChariGoal && !this._isSceneChanged)
		{
			this._isSceneChanged = true;

			this.ChariAnim.SetActive (false);
			TransactionManager.Show(true);
			
			AppManager.ChangeScene (SceneName.TitleScene.ToString());
		}
	}
	
	/// <summary>
	/// キャラクターの位置を更新する
	/// </summary>
	/// <return>None</return>
	private void UpdateChariPos()
	{
		if (!this._isCountFinish)
		{
			return;
		}

		// Target position scales with progress; for example, StartPos 0, distance 400 and 50% give
		// a target of 200.
		float targerPos = this.StartPos.localPosition.x + (this._targetDistance * this.ProgressPercent / 100);
		float pos = this.ChariAnim.transform.localPosition.x;
				
		// With nothing to download, or once progress reaches 100%, the character runs 12 units per
		// frame straight to the target.
		if (this._allWeight == 0 || this.ProgressPercent >= 100f)
		{
			pos += 12f;
			if (pos > targerPos)
			{
				pos = targerPos;
			}
		}
		else
		{
			// While downloading, the character creeps 0.1 per frame and gets catch-up steps of 12,
			// 3 or 1 when it is more than 50, 30 or 10 units behind, without passing the target.
			pos += 0.1f;
			if (pos > targerPos)
			{
				pos = targerPos;
			}
			else if (targerPos - pos > 50f)
			{
				pos += 12f;
			}
			else if (targerPos - pos > 30f)
			{
				pos += 3f;
			}
			else if (targerPos - pos > 10f)
			{
				pos += 1f;
			}
		}
		
		// Arrival is measured against GoalPos, so the run ends only when progress lets the target
		// reach the goal.
		if (pos >= this.GoalPos.localPosition.x)
		{
			this._isChariGoal = true;
		}
		
		Helper.SetPosX (this.ChariAnim, pos);
	}
	
	/// <summary>
	/// ローディングのラベル表記を更新する
	/// </summary>
	/// <return>None</return>
	private void UpdateLabel()
	{
		if (!this._isCountFinish)
		{
			return;
		}
		
		// The percentage is shown only when there was something to download.
		if (this._allWeight > 0)
		{
			this.LabelProgress.text = "" + (int)this.ProgressPercent + "%";
		}
	}
	
	/// <summary>
	/// サーバーから各種データを取得処理
	/// </summary>
	/// <return>None</return>
	private IEnumerator WorkerInitialSetup()
	{
		while (!DataManager.IsReadyDatabase)
		{
			yield return null;
		}
		

		// Only uncached items are queued; a retry recounts, so items cached during an earlier
		// attempt are skipped.
		List<UIPackInfo> stackUi = new List<UIPackInfo>();
		List<CourseDataInfo> stackCourse = new List<CourseDataInfo>();
		List<ThemeInfo> stackTheme = new List<ThemeInfo>();
		int compCount = 0;

		foreach (KeyValuePair<int, UIPackInfo> item in DataManager.UIPackInfoMap)
		{
			if (!AppendUILoader.IsCached(item.Value.Name, item.Value.Version))
			{
				stackUi.Add(item.Value);
			}
		}

		foreach (KeyValuePair<int, CourseDataInfo> item in DataManager.CourseDataInfoMap)
		{
			if (!AppendCourseDataLoader.IsCached(item.Key, item.Value.Version))
			{
				stackCourse.Add(item.Value);
			}
		}

		foreach (KeyValuePair<int, ThemeInfo> item in DataManager.ThemeInfoMap)
		{
			if (!AppendThemeLoader.IsCached(item.Value.Name, item.Value.Version))
			{
				stackTheme.Add(item.Value);
			}
		}

		this._allWeight = stackUi.Count + stackCourse.Count + stackTheme.Count;
		this._isCountFinish = true;
		
		LabelMessage.text = "LOADING";
		
		if (this._allWeight > 0)
		{
			// 「ロード中」表記が消えるのでここにしています
			if (DataManager.SaveData.IsFirstBoot)
			{
				this.LabelOption.text = OptionMessageFirstBoot;
			}
			else
			{
				this.LabelOption.text = OptionMessageAddonDownload;
			}
			
			Helper.SetPosX (this.LabelMessage.gameObject, -64f);
		}
		

		DateTime beginTime = DateTime.Now;
		foreach (UIPackInfo info in stackUi)
		{
			bool isWaiting = true;
			bool isError = false;
			
			AppendUILoader.Cache (info.Name, info.Version,
				delegate(bool isSuccess) {
					isError = !isSuccess;
					isWaiting = false;
				}, delegate(float progress) {
					this.ProgressGain = progress;
				});
			
			// The wait loop exits as soon as the callback reports either success or failure.
			while (isWaiting && !isError)
			{
				// compCount carries across all three loops, so progress is global; with 4 items,
				// one done and the loader at 0.5, the value is (1 + 0.5) / 4 * 100 = 37.5%.
				this.ProgressPercent = (compCount + this.ProgressGain) / (float)this._allWeight * 100;
				yield return null;
			}
			
			if (isError)
			{
				// A failure ends this worker; the dialog's retry queues a fresh one.
				this.ErrorOnResourceCahing();
				yield break;
			}
			
			compCount++;
		}
		DateTime finishTime = DateTime.Now;
		Debug.Log ("UI Loading -> " + (finishTime - beginTime));
		

		beginTime = DateTime.Now;
		foreach(CourseDataInfo info in stackCourse)
		{
			bool isWaiting = true;
			bool isError = false;
			
			AppendCourseDataLoader.Cache (info.Name, info.Version, 
				delegate(bool isSuccess) {
					isError = !isSuccess;
					isWaiting = false;
				}, delegate(float progress) {
					this.ProgressGain = progress;
				});
			
			while (isWaiting && !isError)
			{
				this.ProgressPercent = (compCount + this.ProgressGain) / (float)this._allWeight * 100;
				yield return null;
			}
			
			if (isError)
			{
				this.ErrorOnResourceCahing();
				yield break;
			}
			
			compCount++;
		}
		finishTime = DateTime.Now;
		Debug.Log ("Course Loading -> " + (finishTime - beginTime));
		

		beginTime = DateTime.Now;
		foreach (ThemeInfo info in stackTheme)
		{
			bool isWaiting = true;
			bool isError = false;
			
			AppendThemeLoader.Load (info.Name, info.Version,
				delegate(PackedTheme pack) {
					// Themes are loaded rather than cached, and a null pack counts as a failure.
					isError = (pack == null);
					isWaiting = false;
				}, delegate(float progress) {
					this.ProgressGain = progress;
				});
			
			while (isWaiting && !isError)
			{
				this.ProgressPercent = (compCount + this.ProgressGain) / (float)this._allWeight * 100;
				yield return null;
			}
			
			if (isError)
			{
				this.ErrorOnResourceCahing();
				yield break;
			}
			
			compCount++;
		}
		finishTime = DateTime.Now;
		Debug.Log ("Theme Loading -> " + (finishTime - beginTime));
	
		
		// Forcing 100% switches UpdateChariPos to the fast run toward the goal.
		this.ProgressPercent = 100f;
		this._isReady = true;
	}
	
	/// <summary>
	/// Retry dialog: the retry action starts a new WorkerInitialSetup and closes the top dialog.
	/// </summary>
	private void ErrorOnResourceCahing()
	{
		CommonDialog.CreateConfirm(
			"リトライ", 
			"データの取得に失敗しました。\n" +
			"通信環境の良い場所でもう一度お試しください。", 
			() => {
				this._workerManager.AddWorker (this.WorkerInitialSetup());
				CommonDialog.CloseForefront(); 
			},
			false);
	}
	
	/// <summary>
	/// Open Scene
	/// </summary>
	public override void OpenScene()
	{
	}
	
	/// <summary>
	/// Close Scene
	/// </summary>
	public override void CloseScene()
	{
	}
}
