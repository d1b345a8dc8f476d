// Stand-in for NGUI's UIDraggablePanel: the scroll view that lists are dragged in; nothing is dragged here.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
}
