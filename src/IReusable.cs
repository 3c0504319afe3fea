/// <summary>
/// 使い回すオブジェクト (メインシーン、メニューボタン)
/// MenuMain が Reinitialize で初期状態に戻す
/// </summary>
public interface IReusable {
	void Reinitialize();
}
