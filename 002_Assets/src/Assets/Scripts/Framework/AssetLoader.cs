// SceneStageSelect・StageSelect_PanelClick が参照する名前空間 (中身は使っていない)
namespace AssetLoader
{
}
