// FriendListItem・FriendProgressIcon・FriendRankingが参照する名前空間 (中身は使っていない)
namespace UnityNoise
{
}
