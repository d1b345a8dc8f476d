// Stand-in for NGUI's UIDragPanelContents: keeps the draggable panel that dragging this object would scroll.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
