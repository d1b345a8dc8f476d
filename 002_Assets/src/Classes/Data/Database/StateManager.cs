/// <summary>
/// 現在の状態の処理を毎フレーム実行する
/// </summary>
public class StateManager
{
	private System.Action _state;

	public void ChangeState(System.Action state)
	{
		_state = state;
	}

	public void Execute()
	{
		if (_state != null) {
			_state();
		}
	}
}
