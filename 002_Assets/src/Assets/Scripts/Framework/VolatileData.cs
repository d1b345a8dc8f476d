/// <summary>
/// ユーザーの一時保存データ.
/// </summary>
public class VolatileData
{
    /// <summary>最後にいたメニューのインデックス</summary>
	public int LastSelectMenu;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public VolatileData()
    {
        // Not persisted; each new instance starts at Menu.Select.
        LastSelectMenu = (int)Menu.Select;
    }
}
